/*
 * Shows the stored connection templates in a table and lets the user add, delete, edit, duplicate,
 * import and export them from an action bar. Each action finds the selected template through
 * CurrentTemplate, which matches the selected row's "Guid" column against
 * Kernel.TemplateService.Templates. It then changes the store and calls RefreshTemplateList to
 * build a new DataTableModel. Assigning Templates raises key-value notifications. The observer set
 * up in AwakeFromNib reacts to them by recomputing IsGroupTemplate and canEditSharedTemplate,
 * which drive the buttons' Hidden and Enabled bindings.
 */
using Client;
using Foundation;
using System;
using System.Linq;
using static Client.ObservingHandler;
using Client.Controls;
using AppKit;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Properties;
using System.Windows.Forms;
using System.Security;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System.IO;

namespace Daldevel.RemoteDesktopManager
{
    [Register("TemplateOptionsViewController")]
	public partial class TemplateOptionsViewController : BaseViewController
	{
		/// <summary>
		/// Backing fields for the KVO-exported properties below; they are written only through
		/// those setters, so bound controls get change notifications.
		/// </summary>
		private bool _canEditSharedTemplate;
		private bool _isGroupTemplate;
		private DataTableModel _templates;
		/// <summary>
		/// Watches the "templates" key of this controller; released in Dispose.
		/// </summary>
		private readonly ObservingHandler observer = new ObservingHandler();

		public TemplateOptionsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public TemplateOptionsViewController(NSCoder coder) : base(coder)
		{
		}

		public TemplateOptionsViewController() : base("TemplateOptionsViewController", NSBundle.MainBundle)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			hvHeaderView.Image = ImageResources.RibbonTemplateLarge;
			hvHeaderView.Title = UIResources.FreTemplateOptions_WizardTitle;

            // When shown inside a dialog host, the dialog offers only a Close button, since
            // changes are saved as each action runs.
            if (DialogHost != null)
            {
                DialogHost.OKButton.Title = UIResources.butClose;
                DialogHost.CancelButton.Hidden = true;
            }

			// Double-clicking a row runs the same handler as the Edit button.
			tvTemplates.DoubleClick += OnEditClick;

			var btnAdd = abActions.AddActionButton(OnAddClick, NSImage.ImageNamed("add"), UIResources.lblAddTemplate);
			var btnDelete = abActions.AddActionButton(OnDeleteClick, NSImage.ImageNamed("remove"), UIResources.lblDeleteTemplate);
			var btnEdit = abActions.AddActionButton(OnEditClick, NSImage.ImageNamed("edit"), UIResources.lblEditTemplate);
			var btnDuplicate = abActions.AddActionButton(OnDuplicateClick, Properties.Resources.CloneTemplate, UIResources.lblDuplicateTemplate);
			var btnImport = abActions.AddActionButton(OnImportClick, Properties.Resources.ImportDBTemplate, UIResources.lblImportTemplate);
			var btnExport = abActions.AddActionButton(OnExportClick, Properties.Resources.ExportDBTemplate, UIResources.lblExportTemplate);

			// Every button binds Hidden to the negation of canAddTemplate, so the whole bar
			// disappears when neither local nor shared templates are supported.
			btnAdd.Bind(new NSString(AppkitConstants.NSHiddenBinding), this, "canAddTemplate"
				, NSDictionary.FromObjectAndKey(new NSString("NSNegateBoolean"), AppkitConstants.NSValueTransformerNameBindingOption));
			btnDelete.Bind(new NSString(AppkitConstants.NSHiddenBinding), this, "canAddTemplate"
				, NSDictionary.FromObjectAndKey(new NSString("NSNegateBoolean"), AppkitConstants.NSValueTransformerNameBindingOption));
			btnDelete.Bind(AppkitConstants.NSEnabledBinding, this, "canEditSharedTemplate", null);
			btnEdit.Bind(new NSString(AppkitConstants.NSHiddenBinding), this, "canAddTemplate"
				, NSDictionary.FromObjectAndKey(new NSString("NSNegateBoolean"), AppkitConstants.NSValueTransformerNameBindingOption));
			// Edit has two enabled bindings, and AppKit ANDs them: it is enabled only for a
			// non-group template that may be edited in the current offline state.
			btnEdit.Bind(new NSString(AppkitConstants.NSEnabledBinding), this, "isGroupTemplate"
				, NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
			btnEdit.Bind(AppkitConstants.NSEnabled2, this, "canEditSharedTemplate", null);
			btnDuplicate.Bind(new NSString(AppkitConstants.NSHiddenBinding), this, "canAddTemplate"
				, NSDictionary.FromObjectAndKey(new NSString("NSNegateBoolean"), AppkitConstants.NSValueTransformerNameBindingOption));
			btnDuplicate.Bind(AppkitConstants.NSEnabledBinding, this, "canEditSharedTemplate", null);
			btnImport.Bind(new NSString(AppkitConstants.NSHiddenBinding), this, "canAddTemplate"
				, NSDictionary.FromObjectAndKey(new NSString("NSNegateBoolean"), AppkitConstants.NSValueTransformerNameBindingOption));
			btnExport.Bind(new NSString(AppkitConstants.NSHiddenBinding), this, "canAddTemplate"
				, NSDictionary.FromObjectAndKey(new NSString("NSNegateBoolean"), AppkitConstants.NSValueTransformerNameBindingOption));

			// Sets the initial state while Templates is still null, so IsGroupTemplate starts
			// false and canEditSharedTemplate starts as "not offline".
			OptionPageChanged();

			observer.StartObserving(this, "templates", NSKeyValueObservingOptions.New, (keypath, sender, change) =>
			{
				OptionPageChanged();
			});

			// Runs after StartObserving so that the first Templates assignment already triggers
			// OptionPageChanged.
			RefreshTemplateList();
		}

		public TemplateOptionsView View => (TemplateOptionsView)base.View;

		[Outlet]
		ActionBar abActions { get; set; }

		/// <summary>
		/// Returns null when there is no model, no current row, no parsable Guid, or no template in
		/// the service with that ID.
		/// </summary>
		public Business.Connection CurrentTemplate
		{
			get
			{
				if (Templates == null)
				{
					return null;
				}

				var selectedItem = Templates.CurrentRow;
				Guid id;

				if (selectedItem == null || !Guid.TryParse((string)selectedItem["Guid"], out id))
				{
					return null;
				}

				return Kernel.TemplateService.Templates.FirstOrDefault(item => item.ID == id);
			}
		}
		[Export("isGroupTemplate")]
		public bool IsGroupTemplate
		{
			get
			{
				return _isGroupTemplate;
			}
			set
			{
				WillChangeValue("isGroupTemplate");
				this._isGroupTemplate = value;
				DidChangeValue("isGroupTemplate");
			}
		}

		[Export("templates")]
		public DataTableModel Templates
		{
			get
			{
				return _templates;
			}
			set
			{
				WillChangeValue("templates");
				this._templates = value;
				DidChangeValue("templates");
			}
		}
		/// <summary>
		/// Computed on each read, with no setter and no change notification.
		/// </summary>
		[Export("canAddTemplate")]
		bool canAddTemplate
		{
			get
			{
				return TemplateManager.IsLocalTemplateSupported || TemplateManager.IsSharedTemplateSupported;
			}
		}

		[Export("canEditSharedTemplate")]
		bool canEditSharedTemplate
		{
			get
			{
				return _canEditSharedTemplate;
			}
			set
			{
				WillChangeValue("canEditSharedTemplate");
				this._canEditSharedTemplate = value;
				DidChangeValue("canEditSharedTemplate");
			}
		}

		/// <summary>
		/// Decides the scope before editing. If both scopes are available and the app is online,
		/// the alert asks, and OK (the Local button) means local. If only local is supported, the
		/// template is local. If shared is supported and the app is online, it is shared. Otherwise
		/// the new template is discarded at the end.
		/// </summary>
		private void OnAddClick(object sender, EventArgs e)
		{
			bool isLocal = false;
			bool isShared = TemplateManager.IsSharedTemplateSupported && !OfflineManager.IsOffline;

			if (TemplateManager.IsLocalTemplateSupported && isShared)
			{
				isLocal = DialogHelper.RunAlertForWindow(View.Window, NSAlertStyle.Informational,
					MsgResources.DoYouWantToCreateASharedOrLocalTemplate, UIResources.lblLocal, UIResources.lblShared,
					MsgResources.DoYouWantToCreateASharedOrLocalTemplate_Info) == DialogResult.OK;
			}
			else if (TemplateManager.IsLocalTemplateSupported)
			{
				isLocal = true;
			}

			// Restricts the picker to adding a new item. Session, script and VPN types are offered
			// only in the Remote Desktop Manager application.
			var addConnection = new AddConnectionViewController(
				new ConnectionItemListViewModel()
				{
					CanLoadCredentialTypes = true,
					CanLoadDataEntryTemplates = false,
					CanLoadDataEntryTypes = true,
					CanLoadGroupTypes = true,
					CanLoadImportTypes = false,
					CanLoadSessionScriptToolTypes = ApplicationManager.IsRemoteDesktopManager,
					CanLoadSessionTypes = ApplicationManager.IsRemoteDesktopManager,
					CanLoadSyncTypes = true,
					CanLoadTemplates = false,
					CanLoadDocumentTypes = true,
					CanLoadVPNTypes = ApplicationManager.IsRemoteDesktopManager,
					AddOnly = true
				});

			var result = DialogHelper.RunSheetForController(addConnection);

			if (result != DialogResult.OK)
			{
				return;
			}

			var connections = addConnection.GetList();
			if (ArrayUtils.IsNullOrEmpty(connections))
			{
				return;
			}

			// Only the first picked item becomes a template.
			var connection = connections[0];
			if (!ActionManager.CheckTypeSupported(connection.ConnectionType))
			{
				return;
			}

			// The template is built from a clone of the picked connection, and that clone is then
			// opened in the editor.
			connection = connection.Clone(false, true);

			result = ActionManager.EditConnection(connection, true, true, ConnectionEditMode.Basic);

			if (result != DialogResult.OK)
			{
				return;
			}

			if (isLocal && TemplateManager.IsLocalTemplateSupported)
			{
				Kernel.TemplateService.AddLocalTemplate(connection);
			}
			else if (!isLocal && isShared)
			{
				Kernel.TemplateService.AddSharedTemplate(connection);
			}
			else
			{
				return;
			}

			this.RefreshTemplateList();
		}

		/// <summary>
		/// Asks for confirmation, then removes the template from the store that matches its
		/// SharedTemplate flag.
		/// </summary>
		private void OnDeleteClick(object sender, EventArgs e)
		{
			var currentTemplate = CurrentTemplate;

			if (currentTemplate == null)
			{
				return;
			}

			if (Kernel.UIService.ShowYesNoQuestionMessage(string.Format(MsgResources.DoYouReallyWantToDeleteTheTemplateX, currentTemplate.TemplateName)) == DialogResult.No)
			{
				return;
			}
			if (currentTemplate.SharedTemplate)
			{
				Kernel.TemplateService.RemoveSharedTemplate(currentTemplate);
			}
			else
			{
				Kernel.TemplateService.RemoveLocalTemplate(currentTemplate);
			}

			this.RefreshTemplateList();
		}

		private void OnDuplicateClick(object sender, EventArgs e)
		{
			var currentTemplate = CurrentTemplate;

			if (currentTemplate == null)
			{
				return;
			}

			var newTemplate = currentTemplate.Clone(false, true);
			// The copy is named from the service's template name plus the localized copy label,
			// for example "Web (Copy)".
			newTemplate.TemplateName = string.Format("{0} ({1})", Kernel.TemplateService.GetTemplateName(newTemplate), UIResources.butCopy);

			// Group templates only get a rename prompt; other types open the full editor.
			// Cancelling either leaves the store unchanged.
			if (newTemplate.ConnectionType == ConnectionType.Group)
			{
				var control = new NewNameViewController()
				{
					TextValue = newTemplate.TemplateName
				};

				var result = DialogHelper.RunSheetForController(control);
				if (result != DialogResult.OK)
				{
					return;
				}

				newTemplate.TemplateName = control.TextValue;
			}
			else
			{
				var result = ActionManager.EditConnection(newTemplate, false, true, ConnectionEditMode.Basic);
				if (result != DialogResult.OK)
				{
					return;
				}
			}

			// The duplicate is stored in the same scope as its source.
			if (currentTemplate.SharedTemplate)
			{
				TemplateManager.AddSharedTemplate(newTemplate);
			}
			else
			{
				TemplateManager.AddLocalTemplate(newTemplate);
			}

			this.RefreshTemplateList();
		}

		private void OnEditClick(object sender, EventArgs e)
		{
			var currentTemplate = CurrentTemplate;

			if (currentTemplate == null)
			{
				return;
			}

			// Shared templates cannot be edited while offline; the click is ignored.
			if (OfflineManager.IsOffline && currentTemplate.SharedTemplate)
			{
				return;
			}

			// Edits a clone so that cancelling leaves the stored template untouched. On OK, the
			// old entry is removed and the edited clone is added in the same scope.
			var newTemplate = currentTemplate.Clone(true, true);

			var result = ActionManager.EditConnection(newTemplate, false, true, ConnectionEditMode.Basic);
			if (result != DialogResult.OK)
			{
				return;
			}

			if (currentTemplate.SharedTemplate)
			{
				TemplateManager.RemoveSharedTemplate(currentTemplate);
				TemplateManager.AddSharedTemplate(newTemplate);
			}
			else
			{
				TemplateManager.RemoveLocalTemplate(currentTemplate);
				TemplateManager.AddLocalTemplate(newTemplate);
			}

			this.RefreshTemplateList();
		}

		private void OnExportClick(object sender, EventArgs e)
		{
			var currentTemplate = CurrentTemplate;

			if (currentTemplate == null)
			{
				return;
			}

			// The callback reads CurrentTemplate again when it runs, so it exports whatever row is
			// selected at that moment.
			DialogHelper.ShowSavePanel(ApplicationManager.Descriptor.DefaultFilter, string.Empty, false, false,
				(filename) =>
				{
					Kernel.ImportExportService.ExportToRDMFile(filename, new Business.Connection[] { CurrentTemplate });
				});
		}

		private void OnImportClick(object sender, EventArgs e)
		{
			string[] filenames = new string[0];

			// The callback fills filenames. The emptiness check below sees files only if the
			// callback has already run when ShowOpenPanel returns.
			DialogHelper.ShowOpenPanel(ApplicationManager.Descriptor.DefaultFilter, true,
				(data) =>
				{
					filenames = data;
				});

			if (ArrayUtils.IsNullOrEmpty(filenames))
			{
				return;
			}

			var isShared = false;

			// Templates are imported as shared only if shared templates are supported, the app is
			// online and the user answers Yes; otherwise they are local.
			if (TemplateManager.IsSharedTemplateSupported)
			{
				if (!OfflineManager.IsOffline)
				{
					isShared = Kernel.UIService.ShowYesNoQuestionMessage(MsgResources.DoYouWantToImportTemplateAsSharedTemplates, false) == DialogResult.Yes;
				}
			}

			Business.Connection importedTemplate = null;

			foreach (var fileName in filenames)
			{
				if (File.Exists(fileName))
				{
					var connections = Kernel.ImportExportService.ReadConnectionsFromRDMFile(fileName);

					if (!ArrayUtils.IsNullOrEmpty(connections))
					{
						foreach (var connection in connections)
						{
							// Clears the connection name before cloning, so the template keeps
							// only its template settings.
							connection.Name = string.Empty;

							var newTemplate = connection.Clone(false, true);

							if (newTemplate.ConnectionType == ConnectionType.Group)
							{
								var control = new NewNameViewController()
								{
									TextValue = newTemplate.TemplateName
								};

								var result = DialogHelper.RunSheetForController(control);
								if (result != DialogResult.OK)
								{
									// Cancelling any prompt ends the whole import. Templates
									// already added from earlier entries stay stored, but the list
									// is not refreshed.
									return;
								}

								newTemplate.TemplateName = control.TextValue;
							}
							else
							{
								var result = ActionManager.EditConnection(newTemplate, false, true, ConnectionEditMode.Basic);
								if (result != DialogResult.OK)
								{
									return;
								}
							}

							if (isShared)
							{
								TemplateManager.AddSharedTemplate(newTemplate);
							}
							else
							{
								TemplateManager.AddLocalTemplate(newTemplate);
							}
							importedTemplate = newTemplate;
						}

						// The list is refreshed once per file, and the last template imported from
						// that file is selected.
						RefreshTemplateList();
						SelectItem(importedTemplate);
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			observer.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Rebuilds the model from the service's current templates. The Templates assignment fires
		/// the observer, which recalculates the button states.
		/// </summary>
		private void RefreshTemplateList()
		{
			var dataTable = UIHelper.GetTemplatesDataTable(Kernel.TemplateService.Templates.ToArray());
			Templates = new DataTableModel(dataTable);
		}

		/// <summary>
		/// Walks the rows and counts only rows whose Guid column parses. It selects the row whose
		/// ID matches the template's ID.
		/// </summary>
		private void SelectItem(Business.Connection inportedTemplate)
		{
			uint rowIndex = 0;
			foreach (var row in _templates.RowsReadOnly)
			{
				Guid id;
					   
				if (Guid.TryParse(row["Guid"].ToString(), out id))
				{
					if (id == inportedTemplate.ID)
					{
						_templates.SelectRow(rowIndex);
					}
					rowIndex++;
				}
			}
		}

		/// <summary>
		/// Offline with a shared template selected gives canEditSharedTemplate false. Offline with
		/// a local template selected gives true. Online always gives true.
		/// </summary>
		private void OptionPageChanged()
		{
			IsGroupTemplate = CurrentTemplate != null && CurrentTemplate.ConnectionType == ConnectionType.Group;

			canEditSharedTemplate = !OfflineManager.IsOffline || (CurrentTemplate != null && !CurrentTemplate.SharedTemplate);
		}
	}
}
