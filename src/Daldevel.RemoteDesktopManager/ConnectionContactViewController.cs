/*
 * Edits a contact-type connection. It takes the person's first name, last name and company from
 * ConnectionModel.MetaInformation and uses them to build the connection's display name. When the
 * user presses OK, that name is checked, unless the editor is in template mode, and then written
 * into ConnectionModel.Name. Three nib buttons act on the contact fields: one starts an email with
 * the option-defined subject and body, one starts a Skype call, and one opens the website. Once
 * the view is in a window, the first-name field takes keyboard focus.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Core;
using Core.Graphics;
using AppKit;
using Foundation;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Managers;
using AVFoundation;
using Client;
using UI = Daldevel.RemoteDesktopManager.Managers.ImageManager;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;
namespace Daldevel.RemoteDesktopManager
{
    [Register("ConnectionContactViewController")]
    [ViewForConnectionType(ConnectionType.Contact)]
    public partial class ConnectionContactViewController : BaseConnectionViewController
    {
        /// <summary>
        /// These backing fields hold the outlets that the nib connects; ReleaseDesignerOutlets
        /// disposes the objects and clears the fields.
        /// </summary>
        NSBox _bHeaderBox;
        NSTextField _txtFirstName;

        public ConnectionContactViewController(IntPtr handle) : base(handle) {}

        [Export("initWithCoder:")]
        public ConnectionContactViewController(NSCoder coder) : base(coder) {}

        /// <summary>
        /// Loads the named nib from the main bundle for the given connection.
        /// </summary>
        public ConnectionContactViewController(Connection connection) : base(connection, "ConnectionContactViewController", NSBundle.MainBundle) {}

        #region Outlets

        [Outlet]
        NSBox bHeaderBox
        {
            get { return _bHeaderBox; }
            set { _bHeaderBox = value; }
        }

        [Outlet]
        NSTextField txtFirstName
        {
            get { return _txtFirstName; }
            set { _txtFirstName = value; }
        }

        void ReleaseDesignerOutlets()
        {
            if (bHeaderBox != null)
            {
                bHeaderBox.Dispose();
                bHeaderBox = null;
            }

            if (txtFirstName != null)
            {
                txtFirstName.Dispose();
                txtFirstName = null;
            }
        }

        #endregion
            
        #region Properties

        public new ConnectionContactView View => (ConnectionContactView)base.View;
        /// <summary>
        /// Each part is trimmed first, and then the first non-empty combination is used. First
        /// "Ann" and last "Lee" gives "Ann Lee". First "Ann" with an empty last name gives "Ann".
        /// An empty first name with last "Lee" gives "Lee". When both names are empty, the trimmed
        /// company is used, which can itself be empty.
        /// </summary>
        string FormattedName => string.IsNullOrEmpty(ConnectionModel.MetaInformation.FirstName.Trim())
            ? string.IsNullOrEmpty(ConnectionModel.MetaInformation.LastName.Trim()) ? ConnectionModel.MetaInformation.Company.Trim()
            : ConnectionModel.MetaInformation.LastName.Trim()
            : string.IsNullOrEmpty(ConnectionModel.MetaInformation.LastName.Trim()) ? ConnectionModel.MetaInformation.FirstName.Trim()
            : ConnectionModel.MetaInformation.FirstName.Trim() + " " + ConnectionModel.MetaInformation.LastName.Trim();

        #endregion

        #region Override methods

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            #region event View

            View.DidMoveToWindow += OnDidMoveToWindow;

            #endregion
        }

        public override void CalculatePreferredSize()
        {
            // The preferred size is taken from the header box's frame, so the box's size in the
            // nib sets the editor's size.
            View.PreferredSize = new CGSize (bHeaderBox.Frame.Width,bHeaderBox.Frame.Height);
        }

        public override bool OnBeforeOKClick()
        {
            // Templates may have no name at all. For a real entry, an empty result blocks OK: the
            // validation message is shown and false is returned before the base check runs.
            if(!IsTemplateMode)
            {
                if (string.IsNullOrEmpty(FormattedName))
                {
                    Kernel.UIService.ShowValidationMessage(MsgResources.TheEntryNameOrCompanyNameIsRequired);
                    return false;
                }
            }

            // The entry name is always overwritten with the formatted contact name, in template
            // mode too.
            ConnectionModel.Name = FormattedName;
            return base.OnBeforeOKClick();
        }

        public override void SaveSelectedType(IEnumerable<IConnectionTypeDescriptor> selectedTypeDescriptors)
        {
            IConnectionTypeDescriptor selectedType = selectedTypeDescriptors.FirstOrDefault();

            // Only the first selected descriptor is used. Its type value is converted to a contact
            // type, and its subtype is stored next to it.
            ConnectionModel.MetaInformation.ContactType = ContactTypeDescriptor.ToContactConnectionType(selectedType.TypeValue);
            ConnectionModel.MetaInformation.ConnectionSubType = selectedType.SubType;
        }

        #endregion

        #region Events

        void OnDidMoveToWindow()
        {
            // Focus is set here rather than in AwakeFromNib, because BecomeFirstResponder needs
            // the view to be in a window.
            txtFirstName.BecomeFirstResponder();
        }

        #endregion

        #region Nib Actions

        [Action("butEmail_Click:")]
        private void butEmail_Click(NSObject sender)
		{
			if (ConnectionModel == null) { return; }
			// Without an email address the button does nothing, so no mail is started and nothing
			// is logged.
			if (ConnectionModel.MetaInformation == null || String.IsNullOrWhiteSpace (ConnectionModel.MetaInformation.Email)) { return; }

            // Variables in the default subject and body from the options are expanded against this
            // connection before the mail is started.
            BusinessHelper.MailTo(ConnectionModel.MetaInformation.Email,
			    Kernel.VariableService.ReplaceVariables(OptionManager.Options.DefaultMailToSubject, false, false, ConnectionModel.Connection),
			    Kernel.VariableService.ReplaceVariables(OptionManager.Options.DefaultMailToBody, false, false, ConnectionModel.Connection));

	
			Kernel.LogService.LogConnectionInformation(ConnectionModel.Connection, "Email to :" + ConnectionModel.MetaInformation.Email);
		}

		[Action("butSkype_Click:")]
		private void butSkype_Click(NSObject sender)
		{
            if (ConnectionModel == null)
            {
                return;
            }

            if (ConnectionModel.MetaInformation == null || String.IsNullOrWhiteSpace (ConnectionModel.MetaInformation.Skype))
            {
                return;
            }
         
            // Skype is only launched if the workspace can find the application's path. If it isn't
            // found, the click does nothing and no message is shown.
            string skVoicePath = AppKit.NSWorkspace.SharedWorkspace.FullPathForApplication("Skype4Life");

            if (!string.IsNullOrWhiteSpace(skVoicePath))
            {
                BusinessHelper.Skype(ConnectionModel.MetaInformation.Skype);
            }
		}

		[Action("butWebSite_Click:")]
		private void butWebSite_Click(NSObject sender)
		{
            // The site is opened through the web browser service.
            var result = Kernel.WebBrowserService.OpenBrowser(ConnectionModel.MetaInformation.Website);
		}

        #endregion
    }
}
