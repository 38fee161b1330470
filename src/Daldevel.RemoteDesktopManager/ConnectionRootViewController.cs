/*
 * Edits the credential settings of the root connection in a Cocoa view controller. AwakeFromNib
 * loads the name, registers key-value observers on ConnectionModel for three credential keys, and
 * binds the password views to Root.Password. ObserveValue and Resize then recompute a set of show
 * flags, each exported under a KVO key, from the current credential mode and selections. The
 * action handlers open sheets through DialogHelper to pick credentials, groups or dynamic values,
 * write the choice into ConnectionModel and usually call Resize. OnBeforeOKClick normalizes the
 * mode and clears fields that do not apply to it, and Dispose removes the observers only if
 * observersAdded was set.
 */
namespace Daldevel.RemoteDesktopManager
{
	using System;
	using System.Linq;
	using Client;
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager.Services;
	using Daldevel.Utils;
	using Foundation;

	[ViewForConnectionType(ConnectionType.Root)]
	[Register("ConnectionRootViewController")]
	public class ConnectionRootViewController : BaseConnectionViewController
	{
		#region Variables

		/// <summary>
		/// The CredentialConnectionID the current dynamic value was chosen for.
		/// EvaluateShowSelectFromList shows the list button only while this matches the model's ID,
		/// so switching to another entry hides it, and the stale value is then cleared.
		/// </summary>
		private string credentialDynamicConnectionID = null;
		/// <summary>
		/// Whether this connection already has embedded credentials. It is set in AwakeFromNib from
		/// the Embedded mode and after the set-embedded flow, and it decides between showing the
		/// edit button and the set button.
		/// </summary>
		private bool hasEmbeddedCredentials = false;
		private bool showDefaultCredentials = false;
		private bool showSelectFromList = false;
		private bool showEmbeddedCredentials = false;
		private bool showSetEmbeddedCredentials = false;
		private bool showCredentialsGroup = false;
		private bool showDeleteSelectedLastPass = false;
		private bool showPersonalCredentials = false;
		private bool showCredentialsPopup = false;
		private bool showMyCredentials = false;
		private bool showPrivateVault = false;
		/// <summary>
		/// Guards Dispose so RemoveObserver runs only after AwakeFromNib has registered the three
		/// observers; removing an unregistered observer would fail.
		/// </summary>
		private bool observersAdded = false;

		private RootConnectionService rootConnectionService = new RootConnectionService();

		#endregion

		#region Constructors

		public ConnectionRootViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public ConnectionRootViewController (NSCoder coder) : base (coder)
		{}

		public ConnectionRootViewController (Connection connection) : base(connection, "ConnectionRootView", NSBundle.MainBundle) {}

		#endregion

		#region Properties

		#region Actions

		/// <summary>
		/// Deletes the selected LastPass entry.
		/// </summary>
		/// <param name="sender">Sender.</param>
		[Action("btnDeleteSelectedLastPass_Click:")]
		private void btnDeleteSelectedLastPass_Click(Foundation.NSObject sender)
		{
			// Clearing the description as well lets EvaluateShowDeleteSelectedLastPass, called
			// from Resize, hide the delete button because the description is now blank.
			this.ConnectionModel.CredentialDynamicValue = string.Empty;
			this.ConnectionModel.CredentialDynamicDescription = string.Empty;

			this.Resize();
		}

		/// <summary>
		/// Selects the credential form the list.
		/// </summary>
		/// <param name="sender">Sender.</param>
		[Action("btnSelectFromList_Click:")]
		private void btnSelectFromList_Click(Foundation.NSObject sender)
		{
			// Passes the credential entry found by the model's CredentialConnectionID, together
			// with the current value and description, so the browse dialog can start from them.
			CredentialDynamicParameterBrowseResult result = Kernel.CredentialTypeService.BrowseDynamicValue(this.Connection, Managers.ConnectionManager.FindConnection(this.ConnectionModel.CredentialConnectionID), this.ConnectionModel.CredentialDynamicValue, this.ConnectionModel.CredentialDynamicDescription);

			// A null result or a false Result means the dialog was dismissed, so the model keeps
			// its previous dynamic value.
			if (result == null || !result.Result)
			{
				return;
			}

			this.ConnectionModel.CredentialDynamicValue = result.Value;
			this.ConnectionModel.CredentialDynamicDescription = result.Description;
			// Recording the ID that this value belongs to keeps ShowSelectFromList true for this
			// entry when Resize reevaluates it.
			this.CredentialDynamicConnectionID = this.ConnectionModel.CredentialConnectionID;
			this.Resize();
		}

		/// <summary>
		/// Browses the credential multiple credentials accounts.
		/// </summary>
		/// <param name="sender">Sender.</param>
		[Action("butBrowseCredentialsClick:")]
		private void butBrowseCredentialsClick(Foundation.NSObject sender)
		{
			Connection[] allCredentials;

			// Database mode browses the shared connection service. Every other mode browses the
			// private service.
			if (this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.Database)
			{
				allCredentials = Kernel.ConnectionService.CredentialsAndCredentialDataEntries;
			}
			else
			{
				allCredentials = Kernel.PrivateConnectionService.CredentialsAndCredentialDataEntries;
			}

			Connection selectedCredential = Managers.ActionManager.BrowseCredentials(allCredentials);

			if (selectedCredential != null)
			{
				// The selection goes to CredentialConnection in Database mode and to
				// PersonalCredentialConnection otherwise. A null selection, from a cancelled
				// browse, leaves both unchanged.
				if (this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.Database)
				{
					this.ConnectionModel.CredentialConnection = new Client.Scaffolds.ConnectionModel(selectedCredential);
				}
				else
				{
					this.ConnectionModel.PersonalCredentialConnection = new Client.Scaffolds.ConnectionModel(selectedCredential);
				}
			}
		}

		/// <summary>
		/// Changes the credentials group.
		/// </summary>
		/// <param name="sender">Sender.</param>
		[Action("butChangeCredentialsGroupClick:")]
		private void butChangeCredentialsGroupClick(Foundation.NSObject sender)
		{
			var controller = new SelectGroupController();

			controller.ShowCredentialGroup = true;
			controller.ShowSessionGroup = false;
			controller.AllowsMultipleSelection = false;

			controller.LoadConnectionList(Kernel.ConnectionService.Credentials);

			// Cancelling or selecting nothing leaves CredentialConnectionGroup unchanged.
			if (DialogHelper.RunSheetForController(controller) == System.Windows.Forms.DialogResult.Cancel || controller.SelectedNodes.IsNullOrEmpty())
			{
				return;
			}

			string groups = string.Empty;

			// Joins the tags of the selected nodes with Environment.NewLine and skips nodes
			// without a parent. For example, two child nodes tagged A and B give "A", a newline,
			// then "B".
			foreach (TreeListNode tln in controller.SelectedNodes)
			{
				if (tln.ParentNode != null)
				{
					if (!string.IsNullOrEmpty(groups))
					{
						groups += Environment.NewLine;
					}

					groups += tln.Tag.ToString();
				}
			}

			this.ConnectionModel.CredentialConnectionGroup = groups;
		}

		/// <summary>
		/// Changes the embedded credentials.
		/// </summary>
		/// <param name="sender">Sender.</param>
		[Action("butChangeEmbeddedCredentialsClick:")]
		private void butChangeEmbeddedCredentialsClick(Foundation.NSObject sender)
		{
			// The returned flag is not used here, so hasEmbeddedCredentials and the show flags
			// keep their current values.
			bool result = this.EditEmbeddedCredentials();
		}

		/// <summary>
		/// Edits my personal credentials.
		/// </summary>
		/// <param name="sender">Sender.</param>
		[Action("butMyCredentialsClick:")]
		private void butMyCredentialsClick(Foundation.NSObject sender)
		{
			Managers.ActionManager.EditMyPersonalCredentials();
		}

		/// <summary>
		/// Sets the embedded credentials.
		/// </summary>
		/// <param name="sender">Sender.</param>
		[Action("butSetEmbeddedCredentialsClick:")]
		private void butSetEmbeddedCredentialsClick(Foundation.NSObject sender)
		{
			// Limits the add dialog to credential types, in add-only mode, without the general
			// page.
			ConnectionItemListViewModel viewModel = new ConnectionItemListViewModel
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
				CanShowGeneral = false,
				ImportOnly = false,
				IsChild = false,
				AddOnly = true
			};

			AddConnectionViewController controller = new AddConnectionViewController(viewModel);

			if (DialogHelper.RunSheetForController(controller) != System.Windows.Forms.DialogResult.OK)
			{
				return;
			}

			// Only the first returned entry's credential type is copied. The embedded editor then
			// opens, and its OK/cancel result becomes hasEmbeddedCredentials, so the view switches
			// from the set button to the edit button only if the user confirms.
			Connection[] result = controller.GetList();

			this.Connection.Credentials.CredentialType = result[0].Credentials.CredentialType;
			this.hasEmbeddedCredentials = this.EditEmbeddedCredentials();
			this.EvaluateShowEmbeddedCredentials();
		}

		#endregion

		#region Outlets

		[Outlet]
		Client.Controls.PasswordQualityView pqvPassword { get; set; }

		[Outlet]
		Client.Controls.RDMPasswordView pvPassword { get; set; }

		[Outlet]
		AppKit.NSTextField txtName { get; set; }

		/// <summary>
		/// Disposes each designer outlet that is still assigned and nulls it, so a repeated call
		/// does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (pqvPassword != null)
			{
				pqvPassword.Dispose();
				pqvPassword = null;
			}

			if (pvPassword != null)
			{
				pvPassword.Dispose();
				pvPassword = null;
			}

			if (txtName != null)
			{
				txtName.Dispose();
				txtName = null;
			}
		}

		#endregion

		#region Accessors

		/// <summary>
		/// Every show setter wraps the field write in WillChangeValue/DidChangeValue so observers
		/// of the exported key are notified. Writing the field directly would change the value
		/// without notifying anyone.
		/// </summary>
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

		[Export("showDefaultCredentials")]
		public bool ShowDefaultCredentials
		{
			get { return this.showDefaultCredentials; }
			set
			{
				this.WillChangeValue("showDefaultCredentials");
				this.showDefaultCredentials = value;
				this.DidChangeValue("showDefaultCredentials");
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
		/// The exported KVO key is "showPrivateVaultText", not the property name, so bindings must
		/// use that key.
		/// </summary>
		[Export("showPrivateVaultText")]
		public bool ShowPrivateVault
		{
			get { return this.showPrivateVault; }
			set
			{
				this.WillChangeValue("showPrivateVaultText");
				this.showPrivateVault = value;
				this.DidChangeValue("showPrivateVaultText");
			}
		}

		[Export("showSelectFromList")]
		public bool ShowSelectFromList
		{
			get { return this.showSelectFromList; }
			set
			{
				this.WillChangeValue("showSelectFromList");
				this.showSelectFromList = value;

				// Hiding the list also clears the dynamic value and description. Because
				// CredentialDynamicValue is observed, that write calls ObserveValue again, which
				// reevaluates the flags before DidChangeValue fires.
				if (!value)
				{
					this.ConnectionModel.CredentialDynamicValue = string.Empty;
					this.ConnectionModel.CredentialDynamicDescription = string.Empty;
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

		/// <summary>
		/// Narrows the base view to ConnectionRootView. The cast throws if the nib supplies another
		/// view type.
		/// </summary>
		public ConnectionRootView View
		{
			get { return (ConnectionRootView)base.View; }
		}

		/// <summary>
		/// Gets or sets the credential connection identifier for credential dynamic values.
		/// </summary>
		/// <value>The credential dynamic connection ID.</value>
		private string CredentialDynamicConnectionID
		{
			get { return this.credentialDynamicConnectionID; }
			set
			{
				this.credentialDynamicConnectionID = value;
			}
		}

		#endregion

		#endregion

		#region Methods

		#region Base Overrides

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// With no model there is nothing to load, observe or bind, so observersAdded stays
			// false.
			if (this.ConnectionModel == null)
			{
				return;
			}

			// A null name, or a name equal to "root" in any letter case, is shown as empty. Any
			// other name is copied as is.
			if (this.rootConnectionService.RootConnection.Name == null || this.rootConnectionService.RootConnection.Name.ToUpper() == "ROOT")
			{
				this.ConnectionModel.Name = string.Empty;
			}
			else
			{
				this.ConnectionModel.Name = Daldevel.Utils.StringUtils.NullToEmpty(this.rootConnectionService.RootConnection.Name);
			}

			this.CredentialDynamicConnectionID = this.ConnectionModel.CredentialConnectionID;

			// A missing mode value counts as not embedded.
			this.hasEmbeddedCredentials = this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.Embedded;

			this.EvaluateShowCredentialsGroup();

			// These three keys must match the ones handled in ObserveValue and removed in Dispose.
			this.ConnectionModel.AddObserver(this, "CredentialSourceModeValue".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
			this.ConnectionModel.AddObserver(this, "CredentialConnectionID".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
			this.ConnectionModel.AddObserver(this, "CredentialDynamicValue".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
			this.observersAdded = true;

			// Runs after the observers are registered, so if Resize clears the dynamic value, that
			// clearing is also seen by ObserveValue.
			this.Resize();

			this.pvPassword.ShowToggleButton = true;
			this.pvPassword.ShowOptionButton = true;

			// Continuous updates push each keystroke into Root.Password, so the password field and
			// the quality view stay in step as the user types.
			var options = NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true),
			                                            Client.AppkitConstants.NSContinuouslyUpdatesValueBindingOption);
			//pvPassword
			this.pvPassword.TextField.Bind("Value", this.ConnectionModel.Root, "Password", options);
			this.pqvPassword.Bind("Value", this.ConnectionModel.Root, "Password", options);
		}

		protected override void Dispose(bool disposing)
		{
			// Observers are removed before the base dispose, while ConnectionModel is still
			// reachable.
			if (this.observersAdded && this.ConnectionModel != null)
			{
				this.ConnectionModel.RemoveObserver(this, "CredentialSourceModeValue", IntPtr.Zero);
				this.ConnectionModel.RemoveObserver(this, "CredentialConnectionID", IntPtr.Zero);
				this.ConnectionModel.RemoveObserver(this, "CredentialDynamicValue", IntPtr.Zero);
				this.observersAdded = false;
			}
			base.Dispose(disposing);
		}

		public override void CalculatePreferredSize()
		{
		}

		public override void ObserveValue(Foundation.NSString keyPath, Foundation.NSObject ofObject, Foundation.NSDictionary change, IntPtr context)
		{
			// Only the three registered keys coming from this ConnectionModel are handled here.
			// Everything else goes to the base implementation.
			if (keyPath == "CredentialSourceModeValue" || keyPath == "CredentialConnectionID" || keyPath == "CredentialDynamicValue")
			{
				if (ofObject == this.ConnectionModel)
				{
					// Default credentials are shown only when the raw mode value is 0. This reads
					// Value without a null check, unlike the Evaluate methods.
					this.ShowDefaultCredentials = this.ConnectionModel.CredentialSourceModeValue.Value == 0;

					this.EvaluateShowEmbeddedCredentials();
					this.EvaluateShowCredentialsGroup();
					this.EvaluateShowSelectFromList();
					this.EvaluateShowPrivateVault();

					// This runs after EvaluateShowSelectFromList. So when the ID changes from X to
					// Y, the list is first evaluated against X, which hides it and clears the
					// dynamic value, and only then is Y stored.
					if (keyPath == "CredentialConnectionID")
					{
						this.CredentialDynamicConnectionID = this.ConnectionModel.CredentialConnectionID;
					}

					this.EvaluateShowMyCredentialsPopup();
					this.EvaluateShowPersonalCredentialsPopup();
					this.EvaluateShowDeleteSelectedLastPass();
					return;
				}
			}

			base.ObserveValue(keyPath, ofObject, change, context);
		}

		/// <summary>
		/// Normalizes the credential fields before saving. It returns false only when the base
		/// check fails.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			if (this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.Database)
			{
				if (this.ConnectionModel.CredentialConnection == null)
				{
					// Database mode with no chosen entry falls back to the mode whose value equals
					// None among the available modes.
					this.ConnectionModel.CredentialSourceModeValue = this.ConnectionModel.AvailableCredentialModes.ToManagedArray().FirstOrDefault(cm => cm.Value == (int)ConnectionCredentialMode.None);
				}
			}

			// Embedded and None modes do not reference another entry, so the linked ID is cleared.
			// Every mode except Database also drops the credential group.
			if (this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.Embedded || this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.None)
			{
				this.Connection.CredentialConnectionID = string.Empty;
			}

			if (this.ConnectionModel.CredentialSourceModeValue.Value != (int)ConnectionCredentialMode.Database)
			{
				this.Connection.CredentialConnectionGroup = string.Empty;
			}

			// When a linked credential entry remains, the root's own user name, domain and
			// password are blanked, so the credentials come only from the linked entry.
			if (!string.IsNullOrEmpty(Connection.CredentialConnectionID))
			{
				this.Connection.Root.UserName = String.Empty;
				this.Connection.Root.Domain = String.Empty;
				this.Connection.Root.Password = String.Empty;
			}

			return true;
		}

		/// <summary>
		/// The selected descriptors are ignored. The type is forced to Root and the subtype to
		/// empty.
		/// </summary>
		public override void SaveSelectedType(System.Collections.Generic.IEnumerable<IConnectionTypeDescriptor> selectedTypeDescriptors)
		{
			this.ConnectionModel.Connection.ConnectionType = ConnectionType.Root;
			this.ConnectionModel.ConnectionSubType = string.Empty;
		}

		#endregion

		#region Local

		private void EvaluateShowCredentialsGroup()
		{
			// bg is true only in Database mode, and it shows the credential popup. The group
			// selector also requires the ID to equal the string form of Guid.Empty.
			bool bg = this.ConnectionModel != null && this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.Database;

			bool guidPass = bg && this.ConnectionModel.CredentialConnectionID == Guid.Empty.ToString();

			this.ShowCredentialsGroup = guidPass;
			this.ShowCredentialsPopup = bg;
		}

		/// <summary>
		/// Load LastPass parameters.
		/// </summary>
		private void EvaluateShowSelectFromList()
		{
			// All three conditions must hold: Database mode, an entry type that supports dynamic
			// values, and a stored dynamic-value ID equal to the current ID.
			this.ShowSelectFromList = this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.Database && Kernel.CredentialTypeService.SupportCredentialDynamicValue(this.ConnectionModel.CredentialConnectionID, false) && this.CredentialDynamicConnectionID == this.ConnectionModel.CredentialConnectionID;
		}

		/// <summary>
		/// Evaluates the show delete selected last pass.
		/// </summary>
		private void EvaluateShowDeleteSelectedLastPass()
		{
			// Uses the field rather than the property, so it reflects the value most recently set
			// by EvaluateShowSelectFromList. It is true only when the list is shown and a
			// non-blank description exists.
			this.ShowDeleteSelectedLastPass = this.showSelectFromList && !string.IsNullOrWhiteSpace(this.ConnectionModel.CredentialDynamicDescription) ? true : false;
		}

		private void EvaluateShowPersonalCredentialsPopup()
		{
			this.ShowPersonalCredentials = this.ConnectionModel != null && this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.PersonalCredentials;
		}

		private void EvaluateShowMyCredentialsPopup()
		{
			this.ShowMyCredentials = this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.MyPersonalCredentials;
		}

		private void EvaluateShowEmbeddedCredentials()
		{
			// In Embedded mode exactly one of the edit and set buttons shows, depending on
			// hasEmbeddedCredentials. In other modes both are hidden.
			bool evaluateShowEmbeddedCredentials = this.ConnectionModel != null && this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.Embedded;
			this.ShowEmbeddedCredentials = evaluateShowEmbeddedCredentials && this.hasEmbeddedCredentials;
			this.ShowSetEmbeddedCredentials = evaluateShowEmbeddedCredentials && !this.hasEmbeddedCredentials;
		}

		private void EvaluateShowPrivateVault()
		{
			this.ShowPrivateVault = this.ConnectionModel.CredentialSourceModeValue.Value == (int)ConnectionCredentialMode.DpapiVault;
		}

		private bool EditEmbeddedCredentials()
		{
			// Edits a clone, so cancelling leaves this.Connection untouched. On OK, the
			// credentials are copied back and the credentials model is reset.
			Connection editedConnection = this.Connection.Clone(true, true);

			using (ConnectionCredentialsViewController controller = new ConnectionCredentialsViewController(editedConnection))
			using (ConnectionHostViewController hostController = new ConnectionHostViewController(controller, editedConnection, ConnectionType.Credential, ConnectionOverrideMode.Credentials, ConnectionEditMode.ConnectionHost, false))
			{
				hostController.CanChangeType = true;
				hostController.ShowSidebar = true;

				// Only OK returns true. Any other sheet result falls through to false after both
				// controllers are disposed.
				if (DialogHelper.RunSheetForController(hostController) == System.Windows.Forms.DialogResult.OK)
				{
					this.Connection.Credentials = editedConnection.Credentials;

					this.ConnectionModel.ResetCredentialsModel();
					return true;
				}
			}

			return false;
		}

		private void Resize()
		{
			// Computes the list flag before the clearing step below, and the delete flag last,
			// because the delete flag depends on the description that this step may have cleared.
			this.EvaluateShowCredentialsGroup();
			this.EvaluateShowPersonalCredentialsPopup();
			this.EvaluateShowEmbeddedCredentials();
			this.EvaluateShowMyCredentialsPopup();
			this.EvaluateShowSelectFromList();
			this.EvaluateShowPrivateVault();

			if (!this.ShowSelectFromList)
			{
				this.ConnectionModel.CredentialDynamicValue = string.Empty;
				this.ConnectionModel.CredentialDynamicDescription = string.Empty;
			}

			this.EvaluateShowDeleteSelectedLastPass();
		}

		#endregion

		#endregion
	}
}
