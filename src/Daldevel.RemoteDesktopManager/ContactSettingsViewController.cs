/*
 * Edits the settings of contact entries for each contact-type descriptor listed in the attributes.
 * After the nib loads, the image picker is bound to the model's Image property and given two image
 * lists computed on demand: the default large image for the contact type, and a favicon fetched
 * from the entry's URL. Two properties exported to key-value coding, isGroupEnabled and
 * isVirtualGroupEnabled, gate group editing by edit mode, delete permission, departments and
 * data-source support. Browse opens a group picker over the private or shared connection list and
 * joins the chosen groups into one semicolon-separated string in the model.
 */
using System;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{

    [Register ("ContactSettingsViewController")]
    [EditorForTypeDescriptor(typeof(ContactTypeFamillyDescriptor))]
    [EditorForTypeDescriptor(typeof(ContactTypeCompanyDescriptor))]
    [EditorForTypeDescriptor(typeof(ContactTypeSupportDescriptor))]
    [EditorForTypeDescriptor(typeof(ContactTypeSupplierDescriptor))]
    [EditorForTypeDescriptor(typeof(ContactTypeCustomerDescriptor))]
    [EditorForTypeDescriptor(typeof(ContactTypeEmployeeDescriptor))]
    [EditorForTypeDescriptor(typeof(ContactTypeDefaultDescriptor))]
    public partial class ContactSettingsViewController : BaseSettingsViewController
    {

        #region Variables

        [Outlet]
        private RDMImagePicker ipEntryImage { get; set; }

        #endregion

        #region Constructors

        public ContactSettingsViewController (IntPtr handle)
            : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public ContactSettingsViewController (NSCoder coder)
            : base (coder)
        {
        }

        public ContactSettingsViewController (IConnectionTypeDescriptor descriptor)
            : base (descriptor, "ContactSettingsView", NSBundle.MainBundle)
        {
        }

        #endregion

        #region Properties

        public new ContactSettingsView View
        {
            get
            {
                return (ContactSettingsView)base.View;
            }
        }

        #endregion

        #region Methods

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();

            ipEntryImage.Bind (new NSString("images"), ConnectionModel, "Image", ObjectHelper.NSDictionaryEmpty);
            // Passed as a lambda, so the contact type is read when the list is requested, not when
            // the nib wakes.
            ipEntryImage.AddDefaultImageList(() => new[] { Kernel.ImageService.GetDefaultLargeImage (this.ConnectionModel.MetaInformation.ContactType, null) });
            ipEntryImage.AddImageList("Favicon", () => {
                // A blank or whitespace URL yields an empty list without attempting a fetch.
                if (string.IsNullOrWhiteSpace (this.ConnectionModel.DataEntry.Url))
                {
                    return new Core.Graphics.IImage[0];
                }
                var path = Kernel.ImageService.GetFavicon (this.ConnectionModel.DataEntry.Url, null, 2000);
                // A null favicon also yields an empty array, so the Favicon list is never null.
                if (path == null)
                {
                    return new Core.Graphics.IImage[0];
                }
                return new[] { path };
            });
        }

        [Export ("isGroupEnabled")]
        protected bool IsGroupEnabled {
            get
            {
                // Group editing needs an editable model outside CreateVirtualFromRdp mode plus
                // delete permission on the connection. With departments, the current group must
                // also not be cross-department. Example: an editable normal edit with delete
                // rights and no departments returns true.
                if (IsEditable && this.ConnectionEditMode != ConnectionEditMode.CreateVirtualFromRdp)
                {
                    if (!Kernel.SecurityService.EnableDelete (this.ConnectionModel.Connection))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                if (!Kernel.ConnectionService.DataSource.Filters.HasDepartments)
                {
                    return true;
                }

                return !Kernel.GroupConnectionTypeService.IsCrossDepartment (this.ConnectionModel.Group);
            }
        }

        [Export ("isVirtualGroupEnabled")]
        protected bool IsVirtualGroupEnabled {
            get
            {
                // Without data-source settings virtual groups are off; a null DataSource skips the
                // support check and leaves the decision to AllowVirtualGroups.
                if (Kernel.DataSourceService.DataSourceSettings == null)
                {
                    return false;
                }

                if (Kernel.DataSourceService.DataSource != null)
                {
                    if (!Kernel.DataSourceService.DataSource.SupportVirtualFolders)
                    {
                        return false;
                    }
                }

                return Kernel.DataSourceService.DataSourceSettings.AllowVirtualGroups;
            }
        }

        [Action ("butBrowse_Click:")]
        void ButBrowse_Click (NSObject sender)
        {
            var view = new SelectGroupController() { ShowSessionGroup = true, AllowsMultipleSelection = true };

            // load appropriate connection list depending if we are in shared DS
            if (Kernel.PrivateConnectionService.IsCurrent)
            {
                view.LoadConnectionList(Kernel.PrivateConnectionService.Connections);
            }
            else
            {
                view.LoadConnectionList(Kernel.ConnectionService.Connections);
            }

            // Cancel or an empty selection returns before Group is touched.
            if (DialogHelper.RunSheetForController(view) == DialogResult.Cancel || ArrayUtils.IsNullOrEmpty(view.SelectedNodes))
                return;

            string group = string.Empty;

            foreach (var node in view.SelectedNodes)
            {
                // Root nodes, which have no parent, are skipped; selecting nodes tagged "Servers"
                // and "Clients" produces "Servers;Clients".
                if (node.ParentNode != null)
                {
                    // The separator is added only before the second and later items, so the string
                    // never starts with a semicolon.
                    if (!string.IsNullOrEmpty(group))
                    {
                        group += ";";
                    }

                    group += node.Tag.ToString();
                }
            }

            // If every selected node is a root, Group is set to an empty string.
            ConnectionModel.Group = group;
        }

        void ReleaseDesignerOutlets ()
        {
            // Disposing and nulling the outlet makes a second call do nothing.
            if (ipEntryImage != null)
            {
                ipEntryImage.Dispose ();
                ipEntryImage = null;
            }
        }

        #endregion
    }
}
