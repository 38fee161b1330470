/*
 * Settings editor for connection-string credentials. LoadView builds an empty root view, embeds a
 * child ConnectionStringViewController, and binds its connection string, user name and password to
 * key paths on ConnectionModel.Credentials. It also binds the child's Warning and State to this
 * controller's own key paths. When OK is pressed, OnBeforeOKClick defers to the base checks only
 * for the ConnectionString credential type. For any other type it wipes the connection-string data
 * and accepts.
 */
using System;
using AppKit;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [EditorForTypeDescriptor(typeof(ConnectionStringCredentialResolverConnectionTypeDescriptor))]
    public class ConnectionStringSettingsViewController : BaseSettingsViewController
    {
        #region Variable

        /// <summary>
        /// Created along with this controller, so its View already exists when LoadView reads it.
        /// </summary>
        private readonly ConnectionStringViewController _connectionStringViewController = new ConnectionStringViewController();

        #endregion

        #region Constructors

        public ConnectionStringSettingsViewController(IntPtr handle)
            : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public ConnectionStringSettingsViewController(NSCoder coder)
            : base(coder)
        {
        }

        public ConnectionStringSettingsViewController(IConnectionTypeDescriptor descriptor)
            : base(descriptor, "ConnectionStringSettingsView", NSBundle.MainBundle)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read by OnBeforeOKClick. ConnectionModel and its Credentials must be set before it is
        /// used.
        /// </summary>
        private CredentialResolverConnectionType CredentialType
        {
            get
            {
                return this.ConnectionModel.Credentials.CredentialType;
            }
        }

        #endregion

        #region Methods

        public override void LoadView()
        {
            // LoadView is overridden, so the root is a fresh BaseView rather than one loaded from
            // a nib.
            this.View = new BaseView { };

            // The child takes the root's frame and grows with it in width and height, so it fills
            // the settings area.
            _connectionStringViewController.View.Frame = this.View.Frame;
            _connectionStringViewController.View.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            // Each Bind ties the child's named binding to the same-named key path on Credentials,
            // using the continuous-update options so values track edits as they are made.
            _connectionStringViewController.Bind(Constants.ConnectionString, this.ConnectionModel.Credentials, Constants.ConnectionString, AppkitConstants.ContinuouslyUpdatesValueBindingOptions);
            _connectionStringViewController.Bind(Constants.UserName, this.ConnectionModel.Credentials, Constants.UserName, AppkitConstants.ContinuouslyUpdatesValueBindingOptions);
            _connectionStringViewController.Bind(Constants.Password, this.ConnectionModel.Credentials, Constants.Password, AppkitConstants.ContinuouslyUpdatesValueBindingOptions);

            // These use this controller's own Warning and State values with no options, so the
            // child reflects what this controller reports.
            _connectionStringViewController.Bind(Constants.Warning, this, Constants.Warning, ObjectHelper.NSDictionaryEmpty);
            _connectionStringViewController.Bind(Constants.State, this, Constants.State, ObjectHelper.NSDictionaryEmpty);

            this.View.AddSubview(_connectionStringViewController.View);
            // The preferred size is copied from the embedded editor so the host can size the panel
            // to fit it.
            this.View.PreferredSize = _connectionStringViewController.View.PreferredSize;
        }

        /// <summary>
        /// Returning true lets OK proceed.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            // Only this type gets the base validation.
            if (this.CredentialType == CredentialResolverConnectionType.ConnectionString)
                return base.OnBeforeOKClick();

            // For any other credential type, stale connection-string data is cleared and the data
            // source and provider types are reset to None. The method then returns true without
            // running the base checks.
            this.ConnectionModel.Credentials.ConnectionString = string.Empty;
            this.ConnectionModel.Connection.Credentials.DataSourceType = ConnectionStringDataSourceType.None;
            this.ConnectionModel.Connection.Credentials.DataProviderType = ConnectionStringDataProviderType.None;
            return true;
        }

        #endregion
    }
}
