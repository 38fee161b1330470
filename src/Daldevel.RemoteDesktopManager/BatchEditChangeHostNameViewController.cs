namespace Daldevel.RemoteDesktopManager
{
    using System;
    using AppKit;
    using Client;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Properties;
    using Foundation;

    /// <summary>
    /// Batch edit: the host name to give to every selected entry.
    /// </summary>
    [Register("BatchEditChangeHostNameViewController")]
    public class BatchEditChangeHostNameViewController : BaseViewController
    {
        private readonly NSTextField hostNameField = new NSTextField();
        private string hostName = string.Empty;

        #region Constructors

        public BatchEditChangeHostNameViewController(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public BatchEditChangeHostNameViewController(NSCoder coder)
            : base(coder)
        {
        }

        public BatchEditChangeHostNameViewController()
            : base("BatchEditChangeHostNameViewController", NSBundle.MainBundle)
        {
        }

        #endregion

        #region Properties

        [Export("hostName")]
        public string HostName
        {
            get => this.hostName;
            set
            {
                this.WillChangeValue("hostName");
                this.hostName = value ?? string.Empty;
                this.hostNameField.StringValue = this.hostName;
                this.DidChangeValue("hostName");
            }
        }

        /// <summary>Gives each entry the host name.</summary>
        public Action<Connection> EditAction
        {
            get
            {
                var newHostName = this.HostName.Trim();
                return connection =>
                {
                    if (connection != null)
                    {
                        connection.Host = newHostName;
                    }
                };
            }
        }

        #endregion

        #region Overrides

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.Title = MsgResources.ChangeHostname;
            this.hostNameField.PlaceholderString = UIResources.lblHost;
            this.hostNameField.StringValue = this.hostName;
            this.View.AddSubview(this.hostNameField);
        }

        public override bool OnBeforeOKClick()
        {
            this.HostName = this.hostNameField.StringValue;
            return !string.IsNullOrWhiteSpace(this.HostName);
        }

        #endregion
    }
}
