using System;
using System.IO;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    public abstract class BaseConnector
    {
        protected BaseConnector()
        {
        }

        #region Methods

        /// <summary>
        /// Adjusts the entry to the way it is opened, before Connect is called.
        /// </summary>
        public virtual void ApplyOpenConnectionMode(Connection connection, OpenConnectionMode openConnectionMode)
        {
            if (connection == null)
            {
                return;
            }

            switch (openConnectionMode)
            {
                case OpenConnectionMode.Embedded:
                case OpenConnectionMode.EmbeddedIntoMain:
                case OpenConnectionMode.ForceDocking:
                case OpenConnectionMode.Tab:
                    connection.OpenEmbedded = true;
                    break;
                case OpenConnectionMode.ForceFullScreen:
                case OpenConnectionMode.FullScreen:
                case OpenConnectionMode.NewWindow:
                case OpenConnectionMode.InNewWindow:
                case OpenConnectionMode.MultiExternalWindow:
                    connection.OpenEmbedded = false;
                    break;
            }
        }

        public abstract ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode);

        /// <summary>
        /// Opens the entry; an undocked window, when given, is where an embedded session goes.
        /// </summary>
        public virtual ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode, IForm undockedWindow)
        {
            return Connect(connection, openConnectionMode);
        }

        /// <summary>
        /// Writes the configuration that an outside client reads (an .rdp file...) to a new file of the temporary folder
        /// and returns its path.
        /// </summary>
        protected static string CreateTempConnectionConfigurationFile(string content, string tempFileName, string extension, Encoding encoding)
        {
            var name = string.IsNullOrEmpty(tempFileName) ? Guid.NewGuid().ToString("N") : tempFileName;

            foreach (var c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }

            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);

            var path = Path.Combine(folder, string.IsNullOrEmpty(extension) ? name : name + "." + extension.TrimStart('.'));
            File.WriteAllText(path, content ?? string.Empty, encoding ?? Encoding.UTF8);

            return path;
        }

        #endregion
    }
}
