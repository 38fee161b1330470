/*
 * Collects a user name and password for a login dialog and ties the dialog's OK button to them
 * through Cocoa bindings. Password and UserName wrap their fields in change notifications, so the
 * bindings made in AwakeFromNib see every new value. After the nib loads, AwakeFromNib queues
 * SetFirstResponder through its exported selector, and that method focuses the user name field
 * when the name is blank and the password field otherwise.
 */
using System;

using Foundation;
using AppKit;

using Client.Controls;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("UserLoginViewController")]
    public class UserLoginViewController : BasePasswordViewController
    {
    	#region Properties

    	/// <summary>
    	/// Unlike Password and UserName, this auto-property raises no change notifications of its
    	/// own when set from managed code.
    	/// </summary>
    	[Export("domain")]
    	public string Domain { get; set; }

    	public new UserLoginView View
    	    => (UserLoginView) base.View;

        #endregion
    	#region Private Fields
        
        /// <summary>
        /// Both start as empty strings rather than null, so the transformer and the
        /// IsNullOrWhiteSpace check read "" before any value arrives.
        /// </summary>
        private string _password = string.Empty;
    	private string _userName = string.Empty;

        #endregion
    	#region Constructors
        
        public UserLoginViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public UserLoginViewController (NSCoder coder) : base(coder) { }
        
        public UserLoginViewController() : base("UserLoginView") { }
        #endregion

        #region NSViewController

        [Outlet]     
        private NSSecureTextField txtPassword { get; set; }

        [Outlet]
        private NSTextField txtUserName { get; set; }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            
            // With no DialogHost the null-conditional skips both bindings, but a host whose
            // OKButton is null would still throw.
            DialogHost?.OKButton.Bind("Enabled".ToNSString(), this, "userName", NSDictionary.FromObjectAndKey(new StringNotNullOrEmptyValueTransformer(), AppkitConstants.NSValueTransformerBindingOption));
            DialogHost?.OKButton.Bind("Enabled".ToNSString(), this, "password", NSDictionary.FromObjectAndKey(new StringNotNullOrEmptyValueTransformer(), AppkitConstants.NSValueTransformerBindingOption));
            
            // A zero delay still defers the call to a later run-loop pass instead of running it
            // inside AwakeFromNib; the selector string must match the Export name on
            // SetFirstResponder.
            this.PerformSelector(new ObjCRuntime.Selector("setFirstResponder"), null, 0);
        }

        [Export("setFirstResponder")]
        public void SetFirstResponder()
        {
            // Whitespace counts as blank: a UserName of "  " focuses the user name field, while
            // "bob" focuses the password field.
            if (string.IsNullOrWhiteSpace(UserName))
            {
                // The discard drops the bool that reports whether the field accepted focus.
                var _ = txtUserName.BecomeFirstResponder();
            }
            else
            {
                var _ = txtPassword.BecomeFirstResponder();
            }
        }

        [Export("password")]
        public string Password
        {
            get => _password;
            set
            {
                // The Will/Did pair around the store tells observers such as the OK button binding
                // that the key changed.
                WillChangeValue("password");
                _password = value;
                DidChangeValue("password");
            }
        }

        [Export("userName")]
        public string UserName
        {
            get => _userName;
            set
            {
                WillChangeValue("userName");
                _userName = value;
                DidChangeValue("userName");
            }
        }

        #endregion
    }
}
