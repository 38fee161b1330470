/*
 * Opens a local folder in Windows Explorer for a stored entry and reads or rewrites that entry's
 * settings, which are kept as an XML string. ConnectExternal falls back to the user's Documents
 * folder when the remote option is set or when the stored folder does not exist. The Get/Set
 * overrides each parse the XML afresh, and the setters return new XML.
 */
using System;
using System.Diagnostics;
using Core.Graphics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using System.IO;
using Core;

namespace RemoteDesktopManager.AddOn
{
    public class WindowsExplorerAddOn : BaseSessionAddOn4
    {
        #region Constants
        /// <summary>
        /// The Guid constructor accepts this braced form, and AddOnID parses it again on each read.
        /// </summary>
        public const string ADDON_ID = "{2B657353-30DC-411a-891D-8874E457F35F}";
        #endregion

        #region Constructors
        public WindowsExplorerAddOn()
        {
        }
        #endregion

        #region Properties
        public override string AddOnDescription => Resources.WindowsExplorerAddon_Description;

        public override Guid AddOnID => new Guid(ADDON_ID);

        /// <summary>
        /// Extra search term so that this session type can be found by the word "Folder".
        /// </summary>
        public override String[] Keywords => new String[] { "Folder" };

        public override IImage LargeImage => ImageResources.SessionExplorerLarge;

        public override string Name => "Windows Explorer";

        public override IImage SmallImage => ImageResources.SessionExplorerSmall;

        public override bool SupportCredentialRepository => true;

        public override bool SupportCredentials => true;

        public override bool SupportEmbedded => true;
        #endregion

        #region Methods

        /// <summary>
        /// Plain concatenation with no escaping: QuoteString(@"C:\My Docs") gives "C:\My Docs" with
        /// double quotes around it, so a path that itself contains a quote is passed through
        /// unchanged.
        /// </summary>
        public static string QuoteString(string str, string quote)
        {
            return (quote + str + quote);
        }

        public static string QuoteString(string str)
        {
            return (QuoteString(str, "\""));
        }

        /// <summary>
        /// Always returns the started explorer process. The remote option first shows a
        /// not-supported message and then opens Documents.
        /// </summary>
        public override Process ConnectExternal(string parameters)
        {
            WindowsExplorerConfiguration configuration = WindowsExplorerConfiguration.FromXml(parameters);

            if (configuration.UseRemote)
            {
                UIService.ShowMessage(UIResources.lblFeatureNotSupported);
                return Process.Start("explorer", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            }

            // Directory.Exists returns false for a null, empty or missing path, so any of these
            // silently opens Documents instead.
            if (!Directory.Exists(configuration.Folder))
                return Process.Start("explorer", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));

            // Quoting keeps a folder path that contains spaces as a single argument to explorer.
            string path = QuoteString(configuration.Folder);
            
            return Process.Start("explorer", path);
        }

        /// <summary>
        /// Adds nothing of its own; the base implementation builds the embedded frame.
        /// </summary>
        public override IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
        {
            return base.CreateEmbeddedFrame(parameters);
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }

        public override string GetDomain(string parameters)
        {
            return WindowsExplorerConfiguration.FromXml(parameters).Domain;
        }

        public override string GetHost(string parameters)
        {
            return WindowsExplorerConfiguration.FromXml(parameters).Host;
        }

        public override string GetPassword(string parameters)
        {
            return WindowsExplorerConfiguration.FromXml(parameters).Password;
        }

        public override string GetUserName(string parameters)
        {
            return WindowsExplorerConfiguration.FromXml(parameters).UserName;
        }

        public override string SetDomain(string parameters, string domain)
        {
            WindowsExplorerConfiguration configuration = WindowsExplorerConfiguration.FromXml(parameters);
            configuration.Domain = domain;
            return configuration.ToXml();
        }

        /// <summary>
        /// The host value is written to Folder, the path ConnectExternal opens, while GetHost reads
        /// the separate Host field.
        /// </summary>
        public override string SetHost(string parameters, string host)
        {
            WindowsExplorerConfiguration configuration = WindowsExplorerConfiguration.FromXml(parameters);
            configuration.Folder = host;
            return configuration.ToXml();
        }

        public override string SetPassword(string parameters, string password)
        {
            WindowsExplorerConfiguration configuration = WindowsExplorerConfiguration.FromXml(parameters);
            configuration.Password = password;
            return configuration.ToXml();
        }

        public override string SetUserName(string parameters, string userName)
        {
            WindowsExplorerConfiguration configuration = WindowsExplorerConfiguration.FromXml(parameters);
            configuration.UserName = userName;
            return configuration.ToXml();
        }
        #endregion
    }
}
