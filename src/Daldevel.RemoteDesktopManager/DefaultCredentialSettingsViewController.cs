/*
 * Defines an empty view class registered for the nib, plus the controller for the default
 * credential resolver descriptor. When the view loads, the password field and the quality
 * indicator are both bound continuously to Credentials.Password, so the indicator follows each
 * keystroke. The password view's editable and hasPassword states are tied to
 * Credentials.UseDefaultCredential. OK validation runs the base checks only when the credential
 * type is Inherited.
 */
using System;
using AppKit;
using Client;
using Client.Controls;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("DefaultCredentialSettingsView")]
    public class DefaultCredentialSettingsView : BaseView
    {
        public DefaultCredentialSettingsView (IntPtr handle)
            : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public DefaultCredentialSettingsView (NSCoder coder)
            : base (coder)
        {
        }

        #region Methods

        void ReleaseDesignerOutlets ()
        {
        }

        #endregion
    }

    [Register ("DefaultCredentialSettingsViewController")]
    [EditorForTypeDescriptor(typeof(DefaultCredentialResolverConnectionTypeDescriptor))]
    public partial class DefaultCredentialSettingsViewController : BaseSettingsViewController
    {
        #region Variables

        [Outlet]
        private RDMPasswordView pvPassword { get; set; }

        [Outlet]
        private PasswordQualityView pqvPassword { get; set; }

        #endregion

        #region Constructors

        public DefaultCredentialSettingsViewController (IntPtr handle)
            : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public DefaultCredentialSettingsViewController (NSCoder coder)
            : base (coder)
        {
        }

        public DefaultCredentialSettingsViewController (IConnectionTypeDescriptor descriptor)
            : base (descriptor, "DefaultCredentialSettingsView", NSBundle.MainBundle)
        {
        }

        #endregion

        #region Properties

        public new DefaultCredentialSettingsView View
        {
            get
            {
                return (DefaultCredentialSettingsView) base.View;
            }
        }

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
            base.LoadView ();

            // Shows the option and reveal buttons on the password view.
            pvPassword.ShowOptionButton = true;
            pvPassword.ShowToggleButton = true;

            // The continuous-update option with value 1 pushes every keystroke into the model
            // instead of waiting for editing to end.
            pvPassword.TextField.Bind("value", ConnectionModel.Credentials, "Password", NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            pvPassword.TextField.Bind("backgroundColor", this, "@null", ObjectHelper.NSDictionaryEmpty);
            // Binds to the same Password key path with the same option as the text field, so the
            // quality indicator and the field stay in step.
            pqvPassword.Bind("value", ConnectionModel.Credentials, "Password", NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));

            // The negating transformer makes the password editable only while UseDefaultCredential
            // is false.
            pvPassword.Bind("editable", ConnectionModel, "Credentials.UseDefaultCredential", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
            pvPassword.Bind("backgroundColor", this, "@null", ObjectHelper.NSDictionaryEmpty);
            // Unlike editable, hasPassword takes the flag unnegated, so it is true exactly when
            // the default credential is used.
            pvPassword.Bind("hasPassword", ConnectionModel, "Credentials.UseDefaultCredential", ObjectHelper.NSDictionaryEmpty);
        }

        public override bool OnBeforeOKClick()
        {
            // For any type other than Inherited, OK is allowed without the base checks.
            if (this.CredentialType == CredentialResolverConnectionType.Inherited)
                return base.OnBeforeOKClick();
            return true;
        }

        void ReleaseDesignerOutlets ()
        {
            // Each outlet is disposed and nulled independently, so a missing one does not stop the
            // other from being released.
            if (pvPassword != null)
            {
                pvPassword.Dispose ();
                pvPassword = null;
            }

            if (pqvPassword != null)
            {
                pqvPassword.Dispose ();
                pqvPassword = null;
            }
        }

        #endregion
    }
}
