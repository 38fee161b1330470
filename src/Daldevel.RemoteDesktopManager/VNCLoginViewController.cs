/*
 * Drives a login view shared by VNC and Apple Remote Desktop sessions, with the isARD flag
 * choosing the header text and image. Domain, Host, Password and User each wrap their store in
 * change notifications, so bound controls follow values set from code. AwakeFromNib fills the
 * header and attaches a DidMoveToWindow handler that picks which field gets focus. The two flags
 * are readonly and set only by the (bool, bool) constructor; instances built from a handle or a
 * coder keep both false, which means the VNC header and password-only focus.
 */
using System;

using Foundation;
using Client;
using AppKit;

using Client.Controls;

using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register("VNCLoginViewController")]
    public class VNCLoginViewController : BasePasswordViewController
    {
       
        #region Properties

        /// <summary>
        /// This raises no change notification because the value cannot change after construction.
        /// </summary>
        [Export("allowSetUser")]
       public bool AllowSetUser => _allowSetUser;

       [Export("domain")]
       public string Domain
       {
           get => _domain;
           set
           {
               WillChangeValue("domain");
               _domain = value;
               DidChangeValue("domain");
           }
       }

       [Export("host")]
       public string Host
       {
           get => _host;
           set
           {
               WillChangeValue("host");
               _host = value;
               DidChangeValue("host");
           }
       }

       [Export("password")]
       public string Password
       {
           get => _password;
           set
           {
               WillChangeValue("password");
               _password = value;
               DidChangeValue("password");
           }
       }

       [Export("user")]
       public string User
       {
           get => _user;
           set
           {
               WillChangeValue("user");
               _user = value;
               DidChangeValue("user");
           }
       }

       public new VNCLoginView View
            => (VNCLoginView) base.View;

        #endregion

        #region Private Fields

        private readonly bool _allowSetUser;
        private readonly bool _isARD;
        private string _domain;
        private string _host;
        private string _password;
        private string _user;

        #endregion

        #region Constructors

        public VNCLoginViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public VNCLoginViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// The string is the nib name the base class loads for this controller.
        /// </summary>
        public VNCLoginViewController(bool allowSetUser, bool isARD) : base("VNCLoginView")
        {
            _allowSetUser = allowSetUser;
            _isARD = isARD;
        }
        #endregion

        #region NSViewController

        [Outlet]
        private HeaderView hvHeaderView { get; set; }

        [Outlet]
        private NSSecureTextField txtPassword { get; set; }

        [Outlet]
        private NSTextField txtUser { get; set; }

    	public override void AwakeFromNib()
    	{
    	    base.AwakeFromNib();

    	    // Both the title and the image follow the same flag: true gives the ARD resources,
    	    // false gives the VNC ones.
    	    hvHeaderView.Title = _isARD ? UIResources.FrmARDLogin_WizardTitle : UIResources.FrmVNCLogin_WizardTitle;
    	    hvHeaderView.Image = _isARD ? ImageResources.SessionAppleRemoteDesktopLarge : ImageResources.SessionVNCLarge;
    	    
            // Focus waits until the view is in a window; the anonymous handler cannot be
            // unsubscribed and runs again each time the event fires.
            View.DidMoveToWindow += delegate
            {
                // With AllowSetUser true and User "" the user field is focused; with User "admin"
                // the password field is focused; with AllowSetUser false the password field is
                // focused whatever User holds.
                if (AllowSetUser)
                {
                    if (string.IsNullOrWhiteSpace(User))
                    {
                        var _ = txtUser.BecomeFirstResponder();
                    }
                    else
                    {
                        var _ = txtPassword.BecomeFirstResponder();
                    }
                }
                else
                {
                    var _ = txtPassword.BecomeFirstResponder();
                }
            };
        }

    	#endregion
    }
}
