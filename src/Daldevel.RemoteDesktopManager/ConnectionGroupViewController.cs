/*
 * Drives the editor pane for a group entry on macOS. AwakeFromNib seeds the group path, image
 * picker and credential state from ConnectionModel, then registers key-value observers on three
 * credential keys; ObserveValue recomputes the exported Show* flags whenever one of those keys
 * changes. Every exported setter raises Cocoa change notifications, so controls bound in the nib
 * follow the flags. Button actions open credential, group, jump and embedded-credential dialogs
 * and write the outcome back into ConnectionModel or Connection, which can fire ObserveValue
 * again. Before saving, OnBeforeOKClick rebuilds the full group path, confirms duplicates and
 * defers to the base check; Dispose removes the observers that AwakeFromNib added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Foundation;
using Daldevel.RemoteDesktopManager;
using Client;
using Client.Scaffolds;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ConnectionGroupViewController")]
    [ViewForConnectionType(ConnectionType.Group)]
    public partial class ConnectionGroupViewController : BaseConnectionViewController
    {
        #region Constructors

        /// <summary>
        /// Native-handle constructor used by the runtime; all setup happens later in AwakeFromNib,
        /// not here.
        /// </summary>
        public ConnectionGroupViewController(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ConnectionGroupViewController(NSCoder coder)
            : base(coder)
        {
        }

        /// <summary>
        /// Editing constructor; it loads the nib named after this controller from the main bundle
        /// for the given connection.
        /// </summary>
        public ConnectionGroupViewController(Business.Connection connection)
            : base(connection, "ConnectionGroupViewController", NSBundle.MainBundle)
        {
        }

        #endregion

        #region Outlets

        [Outlet]
        private NSBox boxHeaderInfo { get; set; }

        [Outlet]
        private NSButton butJump { get; set; }

        [Outlet]
        private NSComboBox cbxGroups { get; set; }

        [Outlet]
        private RDMImagePicker ipImage { get; set; }

        [Outlet]
        private NSTextField txtName { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and nulls it, so a second call is a no-op.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (butJump != null)
            {
                butJump.Dispose();
                butJump = null;
            }

            if (boxHeaderInfo != null)
            {
                boxHeaderInfo.Dispose();
                boxHeaderInfo = null;
            }

            if (cbxGroups != null)
            {
                cbxGroups.Dispose();
                cbxGroups = null;
            }

            if (ipImage != null)
            {
                ipImage.Dispose();
                ipImage = null;
            }

            if (txtName != null)
            {
                txtName.Dispose();
                txtName = null;
            }
        }

        #endregion

        #region Export

        /// <summary>
        /// Group holds the parent path of the group being edited; GetGroup later appends the
        /// entered name to it.
        /// </summary>
        [Export("group")]
        public string Group
        {
            get { return this.group; }
            set
            {
                // The Will/DidChange pair around the assignment is what lets bindings on "group"
                // refresh; assigning the field directly would leave bound controls stale.
                this.WillChangeValue("group");
                this.group = value;
                this.DidChangeValue("group");
            }
        }

        /// <summary>
        /// Read fresh from the data source on each access and raises no change notifications, so
        /// bindings see only the value current when they read it.
        /// </summary>
        [Export("isAdvancedDataSource")]
        public bool IsAdvancedDataSource => Kernel.ConnectionService.DataSource.IsAdvancedDataSource;

        [Export("privateVaultSearch")]
        public bool PrivateVaultSearch
        {
            get { return this.privateVaultSearch; }
            set
            {
                this.WillChangeValue("privateVaultSearch");
                this.privateVaultSearch = value;
                this.DidChangeValue("privateVaultSearch");
            }
        }

        [Export("showCredentialsGroup")]
        public bool ShowCredentialsGroup
        {
            get { return this.showCredentialsGroup; }
            set
            {
                this.WillChangeValue("showCredentialsGroup");
                this.showCredentialsGroup = value;
                this.DidChangeValue("showCredentialsGroup");
            }
        }

        [Export("showCredentialsPopup")]
        public bool ShowCredentialsPopup
        {
            get { return this.showCredentialsPopup; }
            set
            {
                this.WillChangeValue("showCredentialsPopup");
                this.showCredentialsPopup = value;
                this.DidChangeValue("showCredentialsPopup");
            }
        }

        [Export("showDeleteSelectedLastPass")]
        public bool ShowDeleteSelectedLastPass
        {
            get { return this.showDeleteSelectedLastPass; }
            set
            {
                this.WillChangeValue("showDeleteSelectedLastPass");
                this.showDeleteSelectedLastPass = value;
                this.DidChangeValue("showDeleteSelectedLastPass");
            }
        }

        [Export("showEmbeddedCredentials")]
        public bool ShowEmbeddedCredentials
        {
            get { return this.showEmbeddedCredentials; }
            set
            {
                this.WillChangeValue("showEmbeddedCredentials");
                this.showEmbeddedCredentials = value;
                this.DidChangeValue("showEmbeddedCredentials");
            }
        }

        [Export("showMyCredentials")]
        public bool ShowMyCredentials
        {
            get { return this.showMyCredentials; }
            set
            {
                this.WillChangeValue("showMyCredentials");
                this.showMyCredentials = value;
                this.DidChangeValue("showMyCredentials");
            }
        }

        [Export("showPersonalCredentials")]
        public bool ShowPersonalCredentials
        {
            get { return this.showPersonalCredentials; }
            set
            {
                this.WillChangeValue("showPersonalCredentials");
                this.showPersonalCredentials = value;
                this.DidChangeValue("showPersonalCredentials");
            }
        }

        /// <summary>
        /// Turning this flag off also wipes the chosen dynamic credential value and description, so
        /// a hidden selection is never kept on the model.
        /// </summary>
        [Export("showSelectFromList")]
        public bool ShowSelectFromList
        {
            get { return this.showSelectFromList; }
            set
            {
                this.WillChangeValue("showSelectFromList");
                this.showSelectFromList = value;
                // The clearing sits between WillChange and DidChange, so observers see the flag
                // and the emptied values as one change.
                if (!value)
                {
                    ConnectionModel.CredentialDynamicValue = String.Empty;
                    ConnectionModel.CredentialDynamicDescription = String.Empty;
                }
                this.DidChangeValue("showSelectFromList");
            }
        }

        [Export("showSetEmbeddedCredentials")]
        public bool ShowSetEmbeddedCredentials
        {
            get { return this.showSetEmbeddedCredentials; }
            set
            {
                this.WillChangeValue("showSetEmbeddedCredentials");
                this.showSetEmbeddedCredentials = value;
                this.DidChangeValue("showSetEmbeddedCredentials");
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Captured once in AwakeFromNib: whether the entry already used managed credentials when
        /// it was opened. ObserveValue uses it to choose between offering "change" or "set" for
        /// embedded credentials.
        /// </summary>
        private bool oldCredentialManaged;
        private bool privateVaultSearch;
        private bool showCredentialsGroup;
        private bool showCredentialsPopup;
        private bool showDeleteSelectedLastPass;
        private bool showEmbeddedCredentials;
        private bool showMyCredentials;
        private bool showPersonalCredentials;
        private bool showSelectFromList;
        private bool showSetEmbeddedCredentials;
        private string group = string.Empty;
        /// <summary>
        /// ID of the linked credential that the current dynamic value belongs to; ObserveValue
        /// compares it with the live CredentialConnectionID to detect a switch of linked
        /// credential.
        /// </summary>
        private string credentialDynamicConnectionID;


        /// <summary>
        /// Casts the base view; an InvalidCastException results if the nib's view is not a
        /// ConnectionGroupView.
        /// </summary>
        new public ConnectionGroupView View => (ConnectionGroupView)base.View;
        private string CredentialDynamicConnectionID
        {
            get => this.credentialDynamicConnectionID;
			set => this.credentialDynamicConnectionID = value;
        }

        #endregion

        #region Override

        public override void AwakeFromNib()
        {
            // GetGroup appends the sanitized name back onto Group, so for an existing group the
            // stored path is cut to its directory part here. A new group keeps
            // ConnectionModel.Group as is. Group is set before base.AwakeFromNib so bindings set
            // up there already see it.
            Group = IsNew ? ConnectionModel.Group : Kernel.FileService.GetDirectoryName(ConnectionModel.Group);

            base.AwakeFromNib();

            cbxGroups.Enabled = false;

            // Two-way binds the picker's image to ConnectionModel.Image, so picking an image
            // updates the model directly.
            ipImage.Bind(new NSString("image"), ConnectionModel, "Image", ObjectHelper.NSDictionaryEmpty);
            
            // Template editing gets no default image list; other modes offer the single default
            // image for the group type.
            if (ConnectionEditMode != ConnectionEditMode.Template)
                ipImage.AddDefaultImageList(FilterDefaultImage);

            // FilterDefaultImage always returns a one-element array, so index 0 is the type's
            // default large image.
            if (ConnectionModel.Image == null)
                ipImage.Image = FilterDefaultImage()[0].ToNSImage();


            // Focuses the name field once the view enters a window; before that the field has no
            // window to become first responder in.
            View.DidMoveToWindow += () =>
            {
                var needReload = txtName.BecomeFirstResponder();
            };


            // Starts equal to the live linked ID so the initial observer pass does not read a
            // credential switch and clear the dynamic value.
            CredentialDynamicConnectionID = ConnectionModel.CredentialConnectionID;

            oldCredentialManaged =
                ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.Managed;

            PrivateVaultSearch =
                ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.PrivateVault;

            // Sets the credentials popup and group flags before observers are added.
            UpdateCredentialsMode();
            // NSKeyValueObservingOptions.Initial makes each registration call ObserveValue
            // immediately, so all Show* flags are computed during AwakeFromNib. The three key
            // paths must match the removals in Dispose.
            ConnectionModel.AddObserver(this, "CredentialSourceModeInt".ToNSString(), NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            ConnectionModel.AddObserver(this, "CredentialConnectionID".ToNSString(), NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            ConnectionModel.AddObserver(this, "CredentialDynamicValue".ToNSString(), NSKeyValueObservingOptions.Initial, IntPtr.Zero);

            // Sets the jump button title and size from the current jump connection.
            UpdateHost();
        }

        protected override void Dispose(bool disposing)
        {
            // Removes exactly the three observers registered in AwakeFromNib before the base
            // disposal runs.
            if (ConnectionModel != null)
            {
                ConnectionModel.RemoveObserver(this, "CredentialSourceModeInt", IntPtr.Zero);
                ConnectionModel.RemoveObserver(this, "CredentialConnectionID", IntPtr.Zero);
                ConnectionModel.RemoveObserver(this, "CredentialDynamicValue", IntPtr.Zero);
            }

            base.Dispose(disposing);
        }

        public override void CalculatePreferredSize()
        {
            // The preferred size is the header box's frame alone; content outside that box does
            // not count toward it.
            nfloat height = this.boxHeaderInfo.Frame.Height;
            nfloat width = this.boxHeaderInfo.Frame.Width;
            View.PreferredSize = new CGSize(width, height);
        }

        public override void ObserveValue(NSString keyPath, NSObject control, NSDictionary change, IntPtr context)
        {
            // Only the three credential keys, and only when raised by ConnectionModel, are handled
            // here; anything else falls through to the base class.
            if (keyPath == "CredentialSourceModeInt" || keyPath == "CredentialConnectionID" || keyPath == "CredentialDynamicValue")
            {
                if (control == ConnectionModel)
                {
                    // Managed mode shows "change embedded" only if it was already managed when the
                    // editor opened, and "set embedded" otherwise. For example, switching a
                    // non-managed entry to Managed gives ShowEmbeddedCredentials false and
                    // ShowSetEmbeddedCredentials true.
                    bool managedCredentialChecked = ConnectionModel != null && ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.Managed;
                    this.ShowEmbeddedCredentials = managedCredentialChecked && this.oldCredentialManaged;
                    this.ShowSetEmbeddedCredentials = managedCredentialChecked && !this.oldCredentialManaged;

                    UpdateCredentialsMode();

                    // The stored ID is still the previous one here. For example, after switching
                    // the linked credential from A to B, A ≠ B makes the flag false, and its
                    // setter clears the dynamic value and description. The ID syncs to B just
                    // below, so later notifications can show the list again if B supports dynamic
                    // values.
                    this.ShowSelectFromList = ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.Linked &&
                                              Kernel.CredentialTypeService.SupportCredentialDynamicValue(this.ConnectionModel.CredentialConnectionID, false) 
                                              && CredentialDynamicConnectionID == ConnectionModel.CredentialConnectionID;

                    this.PrivateVaultSearch = ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.PrivateVault;

                    // The sync runs after ShowSelectFromList is evaluated; moving it earlier would
                    // stop a credential switch from clearing the old dynamic value.
                    if (keyPath == "CredentialConnectionID")
                    {
                        CredentialDynamicConnectionID = ConnectionModel.CredentialConnectionID;
                    }

                    this.ShowMyCredentials = ConnectionModel.CredentialSourceModeValue != null && ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.MyCredentials;

                    // Both updates read flags set above. UpdateDynamicCredentialsParameters
                    // depends on ShowSelectFromList, so it must come after that assignment.
                    UpdateMyCredentials();
                    UpdateDynamicCredentialsParameters();
                    
                    return;
                }
            }

            base.ObserveValue(keyPath, control, change, context);
        }

        public override bool OnBeforeOKClick()
        {
            // Trims backslashes and trailing whitespace from the name before validation and path
            // building.
            string inputName = SanitizeGroup(ConnectionModel.Name);

            if (string.IsNullOrEmpty(inputName))
            {
                // The empty name is replaced with DefaultName and written back to the model, so
                // the required-name check below can only fail when DefaultName is null or empty.
                ConnectionModel.Name = inputName = DefaultName;
            }

            if (!IsTemplateMode)
            {
                if (string.IsNullOrEmpty(inputName))
                {
                    Kernel.UIService.ShowValidationMessage(MsgResources.GroupNameIsRequired);
                    return false;
                }
            }

            // Full path of this group: the parent Group plus the sanitized name.
            var group = GetGroup();
            var existingGroups = Kernel.ConnectionService.FindConnectionGroups(group);
            if (existingGroups != null)
            {
                // The user is asked once for every other entry with the same path; the first "No"
                // cancels the save, while "Yes" moves on to the next duplicate.
                foreach (var existing in existingGroups)
                {
                    if (existing.ID != Connection.ID)
                    {
                        if (Kernel.UIService.ShowYesNoQuestionMessage(MsgResources.DuplicateGroupExists) == DialogResult.No)
                        {
                            return false;
                        }
                    }
                }
            }

            // The computed path is stored before CanSaveInGroup so that check and the base save
            // see the final group.
            ConnectionModel.Group = group;

            if (!CanSaveInGroup(ConnectionModel.Group, IsNew))
                return false;

            return base.OnBeforeOKClick();
        }

        public override void SaveSelectedType(IEnumerable<Business.IConnectionTypeDescriptor> selectedTypeDescriptors)
        {
            // Only the first selected descriptor is used; its type value is converted to a group
            // type and its sub type copied as is.
            Business.IConnectionTypeDescriptor selectedTypeDescriptor = selectedTypeDescriptors.FirstOrDefault();

            ConnectionModel.GroupDetails.GroupType = GroupConnectionTypeDescriptor.ToGroupConnectionType(selectedTypeDescriptor.TypeValue);
            ConnectionModel.GroupDetails.ConnectionSubType = selectedTypeDescriptor.SubType;
        }

        public override void SetImage(NSImage image)
        {
            ipImage.Image = image;
        }

        #endregion

        /// <summary>
        /// Example: "\\Prod\\" becomes "Prod". Backslashes are trimmed before trailing whitespace,
        /// so "Prod\\ " becomes "Prod\\".
        /// </summary>
        private static string SanitizeGroup(string options)
        {
            return (options ?? string.Empty).Trim('\\').TrimEnd();
        }

        #region Actions

        [Action("butBrowseCredentialsList:")]
        private void ButBrowseCredentialsListClick(NSObject sender)
        {
            Business.Connection[] credentialsList;

            // Linked mode browses the shared connection service's credential list and stores the
            // pick as CredentialConnection. Any other mode browses the private service and stores
            // it as PersonalCredentialConnection.
            if (this.ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.Linked)
            {
                credentialsList = Kernel.ConnectionService.CredentialsAndCredentialDataEntries;
            }
            else
            {
                credentialsList = Kernel.PrivateConnectionService.CredentialsAndCredentialDataEntries;
            }


            var connection = ActionManager.BrowseCredentials(credentialsList);

            if (connection != null) //If a cred was selected
            {
                if (ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.Linked)
                {
                    ConnectionModel.CredentialConnection = new ConnectionModel(connection);
                }
                else
                {
                    ConnectionModel.PersonalCredentialConnection = new ConnectionModel(connection);
                }
            }
        }

        [Action("butChangeCredentialsGroupClick:")]
        private void ButChangeCredentialsGroupClickClick(NSObject sender)
        {

            // Single-selection picker limited to credential groups, filled from the shared
            // credentials.
            var selectGroup = new SelectGroupController
            {
                ShowCredentialGroup = true,
                ShowSessionGroup = false,
                AllowsMultipleSelection = false
            };

            selectGroup.LoadConnectionList(Kernel.ConnectionService.Credentials);

            // Cancel or an empty selection leaves CredentialConnectionGroup untouched.
            if (DialogHelper.RunSheetForController(selectGroup) == DialogResult.Cancel ||
                selectGroup.SelectedNodes.IsNullOrEmpty())
            {
                return;
            }

            string groupName = string.Empty;
            foreach (var node in selectGroup.SelectedNodes)
            {
                // Nodes without a parent are skipped, so a root selection contributes nothing.
                // Several selections would be joined with the group separator.
                if (node.ParentNode != null)
                {
                    if (!string.IsNullOrEmpty(groupName))
                    {
                        groupName += StringConstants.GroupSeparator;
                    }

                    groupName += node.Tag.ToString();
                }
            }

            ConnectionModel.CredentialConnectionGroup = groupName;
        }

        [Action("butChangeEmbeddedCredentialsClick:")]
        private void ButChangeEmbeddedCredentialsClickClick(NSObject sender)
        {
            this.ChangeEmbeddedCredentials();
        }

        [Action("butDeleteSelectedLastPassClick:")]
        private void ButDeleteSelectedLastPassClickClick(NSObject sender)
        {
            // Clears the chosen dynamic value, then refreshes the delete-button flag, which
            // becomes false once the description is empty.
            this.ConnectionModel.CredentialDynamicValue = string.Empty;
            this.ConnectionModel.CredentialDynamicDescription = string.Empty;
            this.UpdateDynamicCredentialsParameters();
        }

        [Action("butJumpClick:")]
        private void ButJumpClickClick(NSObject sender)
        {
            // The jump dialog edits ConnectionModel.Jump. The button label is refreshed afterwards
            // whether the dialog was confirmed or not.
            using (var jumpToVC = new ConnectionJumpViewController(this.Connection.ID, this.ConnectionModel.Jump))
            {
                var result = jumpToVC.ShowDialog();
            }

            UpdateHost();
        }

        [Action("butMyCredentialsClick:")]
        private void ButMyCredentialsClickClick(NSObject sender)
        {
            ActionManager.EditMyPersonalCredentials();
        }


        [Action("butSelectFromListClick:")]
        private void ButSelectFromListClickClick(NSObject sender)
        {
            // Passes the current value and description so the browser can start from the existing
            // selection; a null or unsuccessful result changes nothing.
            var dynamicCredentialsResult = Kernel.CredentialTypeService.BrowseDynamicValue(this.Connection, ConnectionManager.FindConnection(this.ConnectionModel.CredentialConnectionID), this.ConnectionModel.CredentialDynamicValue, this.ConnectionModel.CredentialDynamicDescription);

            if (dynamicCredentialsResult == null || !dynamicCredentialsResult.Result)
            {
                return;
            }

            this.ConnectionModel.CredentialDynamicValue = dynamicCredentialsResult.Value;
            this.ConnectionModel.CredentialDynamicDescription = dynamicCredentialsResult.Description;
            // Records which linked credential this value belongs to, so ObserveValue keeps it
            // until the linked credential changes.
            this.CredentialDynamicConnectionID = this.ConnectionModel.CredentialConnectionID;

            this.UpdateDynamicCredentialsParameters();
        }

        [Action("butSetEmbeddedCredentialsClick:")]
        private void ButSetEmbeddedCredentialsClickClick(NSObject sender)
        {
            // Add-only picker restricted to credential types; every other type family is switched
            // off.
            var addViewController = new AddConnectionViewController(new ConnectionItemListViewModel
            {
                CanLoadContactTypes = false,
                CanLoadCredentialTypes = true,
                CanLoadDataEntryTypes = false,
                CanLoadDataEntryTemplates = false,
                CanLoadDocumentTypes = false,
                CanLoadGroupTypes = false,
                CanLoadImportTypes = false,
                CanLoadSessionScriptToolTypes = false,
                CanLoadSessionTypes = false,
                CanLoadSyncTypes = false,
                CanLoadTemplates = false,
                CanLoadVPNTypes = false,
                ImportOnly = false,
                IsChild = false,
                AddOnly = true
            });
            if (DialogHelper.RunSheetForController(addViewController) != DialogResult.OK)
            {
                return;
            }

            var result = addViewController.GetList();
            // The chosen credential type is written into Connection before
            // ChangeEmbeddedCredentials clones it, so the editor opens with that type.
            this.Connection.Credentials.CredentialType = result[0].Credentials.CredentialType;

            // Confirming the editor shows the "change" control and hides "set". Cancelling keeps
            // "set" visible, although the credential type assigned above remains.
            this.ShowEmbeddedCredentials = this.ChangeEmbeddedCredentials();
            this.ShowSetEmbeddedCredentials = !this.ShowEmbeddedCredentials;
        }

        #endregion

        #region Helper Functions

        private bool ChangeEmbeddedCredentials()
        {
            // The editor works on a clone, so cancelling leaves Connection's credentials
            // untouched.
            var schema = Connection.Clone(cloneId: true, detachCacheUnmanager: true);
            using (var credentialsViewController = new ConnectionCredentialsViewController(schema))
            using (ConnectionHostViewController hostViewController = new ConnectionHostViewController(credentialsViewController, schema, ConnectionType.Custom, ConnectionOverrideMode.HideConnection, ConnectionEditMode.Add, false)
            {
                CanChangeType = true,
                ShowSidebar = true
            })
            {
                if (DialogHelper.RunSheetForController(hostViewController) != DialogResult.OK)
                {
                    return false;
                }

                // Only on OK are the edited credentials copied back. The model's credential state
                // is then reset so it reflects the new credentials.
                Connection.Credentials = schema.Credentials;
                ConnectionModel.ResetCredentialsModel();

                return true;
            }
        }

        /// <summary>
        /// Example: Group "Servers" and name "Web" give "Servers", the separator, then "Web"; an
        /// empty Group gives "Web". When Group already equals the sanitized name, that name is
        /// returned alone instead of being doubled.
        /// </summary>
        private string GetGroup()
        {
            var currentGroup = this.Group;

            if (currentGroup == SanitizeGroup(this.ConnectionModel.Name))
            {
                return SanitizeGroup(this.ConnectionModel.Name);
            }

            if (!string.IsNullOrEmpty(currentGroup))
            {
                currentGroup += StringConstants.GroupSeparator;
            }

            return currentGroup + SanitizeGroup(this.ConnectionModel.Name);
        }

        /// <summary>
        /// Returns a one-element array with the default large image for the group's type and sub
        /// type; callers index it at 0.
        /// </summary>
        private Core.Graphics.IImage[] FilterDefaultImage()
        {
            var image = Kernel.ImageService.GetDefaultLargeImage(ConnectionModel.Connection.GroupDetails.GroupType, ConnectionModel.Connection.GroupDetails.ConnectionSubType);
            return new[] { image };
        }

        private void UpdateHost()
        {
            // Sets the label from the jump connection, then SizeToFit resizes the button to the
            // new text.
            this.butJump.Title = JumpManager.GetJumpLabel(this.ConnectionModel?.Jump.JumpConnection);
            this.butJump.SizeToFit();
        }

        private void UpdateCredentialsMode()
        {
            // True only in Linked mode; it controls the credentials popup. The group chooser
            // needs, in addition, that the linked ID equal the string form of a default Guid.
            bool isEmbedded = this.ConnectionModel != null && this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.Linked;

            ShowCredentialsGroup = isEmbedded && this.ConnectionModel.CredentialConnectionID == new Guid().ToString();
            ShowCredentialsPopup = isEmbedded;
        }

        private void UpdateDynamicCredentialsParameters()
        {
            // The delete button needs the select-from-list flag and a description with
            // non-whitespace text, so it must run after ShowSelectFromList is updated.
            ShowDeleteSelectedLastPass = this.ShowSelectFromList && !string.IsNullOrWhiteSpace(this.ConnectionModel.CredentialDynamicDescription);
        }

        private void UpdateMyCredentials()
        {
            // Shown only while the source mode is PersonalCredentials; a null model or unset mode
            // hides it.
            this.ShowPersonalCredentials = this.ConnectionModel != null && this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.PersonalCredentials;
        }

        #endregion
    }
}
