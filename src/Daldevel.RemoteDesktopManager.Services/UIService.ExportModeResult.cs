using System;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public partial class UIService
    {
        private partial class ExportModeResult
        {
            private ExportConnectionsMode exportMode = ExportConnectionsMode.Selected;

            public DialogResult Result
            {
                get
                {
                    return this.Canceled || string.IsNullOrEmpty(this.FileName) ? DialogResult.Cancel : DialogResult.OK;
                }
            }

            public string ExportFilePath
            {
                get
                {
                    return this.FileName;
                }
                set
                {
                    this.FileName = value;
                }
            }

            public ExportConnectionsMode ExportMode
            {
                get
                {
                    return this.exportMode;
                }
                set
                {
                    this.exportMode = value;
                }
            }

            public bool EncryptionWith64
            {
                get
                {
                    return this.IncludeCredentials;
                }
            }

            public string EncryptionPassword
            {
                get
                {
                    return this.IncludeCredentials ? this.MasterKey ?? string.Empty : string.Empty;
                }
            }

            public Func<Connection, bool> ExportFilter { get; set; }
        }
    }
}
