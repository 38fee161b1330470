/*
 * Drives a registration options sheet where the user picks a trial, an active serial, a license
 * served by a data source, or the RDMO option, and writes the choice into OptionManager.Options
 * when OK is pressed. AwakeFromNib copies the stored registration options into Model and binds the
 * radio buttons to Model.Edition. Cocoa bindings read the exported properties by key, so their
 * setters wrap each change in WillChangeValue and DidChangeValue. The add, edit and import actions
 * all change _dataSourceList and then call LoadDataSource, which rebuilds the popup items.
 * OnBeforeOKClick validates the model and returns false to keep the sheet open after any failure.
 */
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RegistrationOptionViewController")]
	public class RegistrationOptionViewController : Client.BaseViewController
	{
		/// <summary>
		/// Items bound to the data source popup. LoadDataSource rebuilds this array from
		/// _dataSourceList and adds a placeholder item when the list is empty, so the array is
		/// never empty after that call.
		/// </summary>
		private RegistrationOptionViewModelCustom[] availableDataSource;

		private bool _canEditSerial;

		/// <summary>
		/// Bound flag that LoadDataSource sets true only when the popup holds real data sources
		/// rather than the placeholder item.
		/// </summary>
		private bool dataSourceEdit;

		private RegistrationOptionViewModelCustom selectedDataSource;

		/// <summary>
		/// Set only by OnBeforeOKClick, and only when a serial different from the stored one is
		/// saved.
		/// </summary>
		private bool _hasChanged;

		private Client.Scaffolds.RegistrationOptionModel _model;

		/// <summary>
		/// Working set of data sources that can serve licenses. Popup items are matched back to
		/// entries in this list by ID.
		/// </summary>
		private List<BaseConnectionDataSource> _dataSourceList = new List<BaseConnectionDataSource>();

		/// <summary>
		/// Starts true, so the serial field is editable unless AwakeFromNib finds a stored
		/// non-default serial.
		/// </summary>
		private bool _editSerial = true;

		private string _expirationLabel = string.Empty;

		private Client.ObservingHandler _observingHandler = new Client.ObservingHandler();

		public RegistrationOptionViewController(nint handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RegistrationOptionViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Only this constructor creates a Model; the handle and coder constructors leave Model
		/// null until it is assigned.
		/// </summary>
		public RegistrationOptionViewController() : base("RegistrationOptionView", NSBundle.MainBundle)
		{
			Model = new Client.Scaffolds.RegistrationOptionModel();
		}

		[Outlet]
		private NSBox boxRDMOOption { get; set; }

		[Outlet]
		private NSTextField lblExpiration { get; set; }

		[Outlet]
		private NSPopUpButton pButDataSource { get; set; }

		[Outlet]
		private NSPopover popoverExpiration { get; set; }

		[Outlet]
		private NSView popoverView { get; set; }

		[Outlet]
		private NSButton rbxDataSourceRegistrationToggle { get; set; }

		[Outlet]
		private NSButton rbxEnterpriseToggle { get; set; }

		[Outlet]
		private NSButton rbxEnterpriseTrialToggle { get; set; }

		[Outlet]
		private NSButton rbxUseRDMOToggle { get; set; }

		[Outlet]
		private NSTextField txtSerial { get; set; }

		[Export("availableDataSource")]
		private RegistrationOptionViewModelCustom[] AvailableDataSource
		{
			get
			{
				return availableDataSource;
			}
			set
			{
				// The key passed here must equal the Export name, or bound controls are not told
				// that the value changed.
				WillChangeValue("availableDataSource");
				availableDataSource = value;
				DidChangeValue("availableDataSource");
			}
		}

		[Export("dataSourceEdit")]
		private bool DataSourceEdit
		{
			get
			{
				return dataSourceEdit;
			}
			set
			{
				WillChangeValue("dataSourceEdit");
				dataSourceEdit = value;
				DidChangeValue("dataSourceEdit");
			}
		}

		[Export("placeholder")]
		private string Placeholder
		{
			get
			{
				return Encoding.UTF8.GetString(new byte[] { 45, 45, 45 });
			}
		}

		[Export("selectedDataSource")]
		private RegistrationOptionViewModelCustom SelectedDataSource
		{
			get
			{
				return selectedDataSource;
			}
			set
			{
				WillChangeValue("selectedDataSource");
				selectedDataSource = value;
				DidChangeValue("selectedDataSource");
			}
		}

		[Export("canEditSerial")]
		public bool CanEditSerial
		{
			get
			{
				return _canEditSerial;
			}
			set
			{
				WillChangeValue("canEditSerial");
				_canEditSerial = value;
				DidChangeValue("canEditSerial");
			}
		}

		[Export("editSerial")]
		public bool EditSerial
		{
			get
			{
				return _editSerial;
			}
			set
			{
				WillChangeValue("editSerial");
				_editSerial = value;
				DidChangeValue("editSerial");
			}
		}

		[Export("expiration")]
		public string ExpirationLabel
		{
			get
			{
				return _expirationLabel;
			}
			set
			{
				WillChangeValue("expiration");
				_expirationLabel = value;
				DidChangeValue("expiration");
			}
		}

		public bool HasChanged
		{
			get
			{
				return _hasChanged;
			}
			set
			{
				_hasChanged = value;
			}
		}

		[Export("model")]
		public Client.Scaffolds.RegistrationOptionModel Model
		{
			get
			{
				return _model;
			}
			set
			{
				_model = value;
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if the loaded view is not a RegistrationOptionView.
		/// </summary>
		public new RegistrationOptionView View
		{
			get
			{
				return (RegistrationOptionView)base.View;
			}
		}

		[Action("butAddDB_Click:")]
		private void butAddDB_Click(NSObject sender)
		{
			showDataSource(null);
		}

		[Action("butEditClick:")]
		private void butEditClick(NSObject sender)
		{
			// Makes the serial field editable and empties the serial, so OK has to validate
			// whatever serial is typed next.
			EditSerial = true;
			Model.Serial = string.Empty;
		}

		[Action("butEditDB_Click:")]
		private void butEditDB_Click(NSObject sender)
		{
			// An empty list means the popup holds only the placeholder item, so there is nothing
			// to edit.
			if (_dataSourceList.Count < 1)
			{
				return;
			}
			RegistrationOptionViewModelCustom selected = SelectedDataSource;
			// Resolves the selected popup item to its full data source through the shared id.
			BaseConnectionDataSource dataSource = _dataSourceList.FirstOrDefault<BaseConnectionDataSource>((BaseConnectionDataSource ds) => ds.ID == selected.id);
			if (dataSource != null)
			{
				showDataSource(dataSource);
			}
		}

		[Action("butImportDB_Click:")]
		private void butImportDB_Click(NSObject sender)
		{
			string datasourcePath = string.Empty;
			// The code below reads datasourcePath as soon as this call returns, so it relies on
			// the callback having run by then. A cancelled panel or an empty selection leaves the
			// path empty, and the import stops.
			DialogHelper.ShowOpenPanel(new string[] { ".rdds" }, false, (paths) => {
				if (paths != null && paths.Length != 0)
				{
					datasourcePath = paths[0];
				}
			}, false);
			if (string.IsNullOrEmpty(datasourcePath))
			{
				return;
			}
			// Only the first imported data source is used. It gets a fresh ID and loses its
			// default flag before it joins the list.
			BaseConnectionDataSource dataSource = ImportExportManager.ImportDataSource(datasourcePath)[0];
			dataSource.ID = Guid.NewGuid();
			dataSource.IsDefault = false;
			_dataSourceList.Remove(_dataSourceList.FirstOrDefault<BaseConnectionDataSource>((BaseConnectionDataSource ds) => ds.ID == dataSource.ID));
			_dataSourceList.Add(dataSource);
			// Passing null selects the first popup item.
			LoadDataSource(null);
		}

		[Action("createAccount:")]
		private void createAccount(NSObject sender)
		{
			ActionManager.CreateRDMOAccount();
		}

		[Action("requestTrial:")]
		private void requestTrial(NSObject sender)
		{
			Kernel.RegistrationService.RequestTrial();
		}

		[Action("viewEnterpriseFeatures:")]
		private void viewEnterpriseFeatures(NSObject sender)
		{
			TrackingManager.OpenUrl(ApplicationManager.Descriptor.WebSiteFeatures, TrackingManager.CampaignRegistration);
		}

		private void _releaseDesignerOutlets()
		{
			if (boxRDMOOption != null)
			{
				boxRDMOOption.Dispose();
				boxRDMOOption = null;
			}
			if (lblExpiration != null)
			{
				lblExpiration.Dispose();
				lblExpiration = null;
			}
			if (popoverExpiration != null)
			{
				popoverExpiration.Dispose();
				popoverExpiration = null;
			}
			if (popoverView != null)
			{
				popoverView.Dispose();
				popoverView = null;
			}
			if (rbxDataSourceRegistrationToggle != null)
			{
				rbxDataSourceRegistrationToggle.Dispose();
				rbxDataSourceRegistrationToggle = null;
			}
			if (rbxEnterpriseToggle != null)
			{
				rbxEnterpriseToggle.Dispose();
				rbxEnterpriseToggle = null;
			}
			if (rbxEnterpriseTrialToggle != null)
			{
				rbxEnterpriseTrialToggle.Dispose();
				rbxEnterpriseTrialToggle = null;
			}
			if (rbxUseRDMOToggle != null)
			{
				rbxUseRDMOToggle.Dispose();
				rbxUseRDMOToggle = null;
			}
			if (txtSerial != null)
			{
				txtSerial.Dispose();
				txtSerial = null;
			}
			if (pButDataSource != null)
			{
				pButDataSource.Dispose();
				pButDataSource = null;
			}
		}

		public override void AwakeFromNib()
		{
			// Outside the main application the RDMO box is hidden and the preferred height shrinks
			// by the box height. For example, a 400-point view with a 120-point box becomes 280
			// points tall.
			if (!ApplicationManager.IsRemoteDesktopManager)
			{
				boxRDMOOption.Hidden = true;
				View.PreferredSize = new CGSize(View.PreferredSize.Width, View.PreferredSize.Height - boxRDMOOption.Frame.Height);
			}
			// Maps each radio button to the Model.Edition value it stands for. The binding then
			// keeps the button states and model.edition in step.
			Dictionary<NSButton, int> nSButtons = new Dictionary<NSButton, int>()
			{
				{ rbxEnterpriseTrialToggle, 1 },
				{ rbxEnterpriseToggle, 2 },
				{ rbxDataSourceRegistrationToggle, 4 }
			};
			ModelBinder.BindRadioButtonsToEnum(nSButtons, this, "model.edition");
			// A stored license data source ID selects data source registration and loads every
			// known data source whose security supports licenses.
			if (RegistrationManager.LicenseDatasourceID != Guid.Empty)
			{
				Model.Edition = Client.Scaffolds.RegistrationOptionModel.RegistrationOptionEdition.DataSourceRegistration;
				_dataSourceList = (
					from ds in DataSourceManager.DataSources
					where ds.Security.IsLicensesSupported
					select ds).ToList<BaseConnectionDataSource>();
			}
			// An empty serial, a stored name of TRIAL, or a trial state reported by the
			// registration service selects the trial edition and shows the remaining days.
			// Otherwise the stored email, name and serial fill the active edition.
			if (string.IsNullOrWhiteSpace(OptionManager.Options.RegistrationSerial) || OptionManager.Options.RegistrationName == "TRIAL" || Kernel.RegistrationService.IsTrial)
			{
				Model.Edition = Client.Scaffolds.RegistrationOptionModel.RegistrationOptionEdition.EnterpriseTrial;
				Model.SerialTrial = OptionManager.Options.RegistrationSerial;
				ExpirationLabel = Kernel.RegistrationService.GetTrialRemainingDaysLabel();
			}
			else
			{
				Model.Edition = Client.Scaffolds.RegistrationOptionModel.RegistrationOptionEdition.EnterpriseActive;
				Model.Email = OptionManager.Options.RegistrationEmail;
				Model.Name = OptionManager.Options.RegistrationName;
				Model.Serial = OptionManager.Options.RegistrationSerial;
				// The serial is locked, with its edit button enabled, only for a non-default
				// registration that already has a serial.
				if (!OptionManager.Options.UseDefaultRegistration)
				{
					if (!string.IsNullOrEmpty(OptionManager.Options.RegistrationSerial))
					{
						EditSerial = false;
						CanEditSerial = true;
					}
				}
			}
			// The expiration popover is anchored to txtSerial, so it is shown only after the view
			// has moved into a window.
			if (Kernel.RegistrationService.UpgradeExpiration.HasValue)
			{
				lblExpiration.StringValue = string.Format(UIResources.lblFreeUpgradeUntilX, Kernel.RegistrationService.UpgradeExpiration.Value.ToLongDateString());
				View.DidMoveToWindow += lblExpiration_DidMoveToWindow;
			}
			if (AvailableDataSource != null)
			{
				// Computed from the bound array. LoadDataSource, called just below, sets it again
				// from _dataSourceList.
				DataSourceEdit = AvailableDataSource.Length >= 1;
			}
			LoadDataSource(null);
			// The base class is called only after the model and the popup are filled.
			base.AwakeFromNib();
		}

		[Export("showExpiration")]
		private void calculateExpirationPopover()
		{
			lblExpiration.SizeToFit();
			// Makes the popover 34 points wider than the fitted label and keeps its height. For
			// example, a 200-point label gives a 234-point popover.
			popoverView.SetFrameSize(new CGSize(lblExpiration.Bounds.Width + 34f, popoverView.Frame.Height));
			popoverExpiration.ContentSize = popoverView.Frame.Size;
			// Opens the popover from the right edge of the serial field.
			popoverExpiration.Show(txtSerial.Bounds, txtSerial, NSRectEdge.MaxXEdge);
		}

		/// <summary>
		/// When the trial field holds a valid license that is not a trial license, moves it into
		/// Serial and switches to the active edition. Empty, trial or invalid serials leave the
		/// model unchanged.
		/// </summary>
		private void fixTrialSerialApplication()
		{
			if (!Model.IsEnterpriseTrialEdition || string.IsNullOrEmpty(Model.SerialTrial))
			{
				return;
			}
			if (!RegistrationManager.IsTrialLicense(Model.SerialTrial))
			{
				if (!RegistrationManager.IsValidLicense(Model.SerialTrial))
				{
					return;
				}
				Model.Serial = Model.SerialTrial;
				Model.SerialTrial = string.Empty;
				Model.Edition = Client.Scaffolds.RegistrationOptionModel.RegistrationOptionEdition.EnterpriseActive;
			}
		}

		private void lblExpiration_DidMoveToWindow()
		{
			// Queues the selector with zero delay, so it runs on a later pass of the run loop
			// instead of inside the window-move callback.
			PerformSelector(new Selector("calculateExpirationPopover"), null, 0.0);
		}

		public override bool OnBeforeOKClick()
		{
			// Runs first, so a full serial typed into the trial field is validated on the
			// active-edition path below.
			fixTrialSerialApplication();
			// The RDMO path skips every serial check; success depends only on ApplyUserLicense.
			if (Model.UseRDMO)
			{
				if (!RDMOManager.ApplyUserLicense())
				{
					return false;
				}
				OptionManager.Options.EditionSelected = true;
				OptionManager.Options.DontShowFreeUpgradePeriodOver = false;
				return true;
			}
			if (Model.IsDataSourceRegistration)
			{
				RegistrationOptionViewModelCustom selected = SelectedDataSource;
				if (selected == null)
				{
					return false;
				}
				BaseConnectionDataSource baseConnectionDataSource = _dataSourceList.FirstOrDefault<BaseConnectionDataSource>((BaseConnectionDataSource ds) => ds.ID == selected.id);
				if (baseConnectionDataSource == null)
				{
					return false;
				}
				try
				{
					// Passes a clone rather than the instance held in the list. On success, a data
					// source not yet in the options gets another clone added to the options, which
					// are then saved, and that clone becomes the current data source with its
					// security loaded.
					if (RegistrationManager.TrySetSerialFromUser(baseConnectionDataSource.Clone()))
					{
						if (OptionManager.Options.DataSources.All<BaseConnectionDataSource>((BaseConnectionDataSource ds) => ds.ID != baseConnectionDataSource.ID))
						{
							baseConnectionDataSource = baseConnectionDataSource.Clone();
							OptionManager.Options.DataSourceList.Add(baseConnectionDataSource);
							OptionManager.SaveOptions(true);
							DataSourceManager.DataSource = baseConnectionDataSource;
							SecurityManager.LoadSecurity(baseConnectionDataSource);
						}
						return true;
					}
					DialogHelper.ShowError(MsgResources.UserHasNotBeenAssignedAValidSerial);
					return false;
				}
				catch (Exception exception)
				{
					// A cancelled connection returns false without a message; any other error is
					// logged and reported.
					if (ErrorManager.IsException<UserCancelConnectionException>(exception, new string[0]))
					{
						return false;
					}
					LogManager.LogSilentError(exception);
					DialogHelper.ShowError(MsgResources.UnableToConnectToTheDataSource);
					return false;
				}
			}
			// Any path past this point clears the stored license data source ID, even when
			// validation below fails.
			RegistrationManager.LicenseDatasourceID = Guid.Empty;
			string email = string.Empty;
			string name = string.Empty;
			string serial = string.Empty;
			if (Model.IsEnterpriseTrialEdition)
			{
				name = "TRIAL";
				serial = Model.SerialTrial;
			}
			else
			{
				if (!Model.IsDataSourceRegistration)
				{
					// A name of TRIAL in any letter case is blanked, which makes the name check
					// below reject it.
					if (Model.Name.ToUpper() == "TRIAL")
					{
						Model.Name = string.Empty;
					}
				}
				if (string.IsNullOrEmpty(Model.Name))
				{
					DialogHelper.ShowError(MsgResources.PleaseEnterAYourNameOrCompanyName);
					return false;
				}
				// An active registration needs both a name and a well-formed email before the
				// serial is checked.
				if (string.IsNullOrEmpty(Model.Email) || !ValidationHelper.IsValidEmail(Model.Email))
				{
					DialogHelper.ShowError(MsgResources.PleaseEnterAValidEmail);
					return false;
				}
				email = Model.Email;
				name = Model.Name;
				serial = Model.Serial;
			}
			if (!RegistrationManager.IsValidLicense(serial))
			{
				// When the rejected serial still parses as a product license, the message adds its
				// type. For the two listed products it also adds a download hint, with the
				// enterprise label added for non-free types.
				ProductLicense productLicense = RegistrationManager.GetProductLicense(Model.Serial);
				string txt = MsgResources.TheSerialNumberIsNotValid;
				if (productLicense != null)
				{
					txt = string.Concat(new string[] { txt, " ", MsgResources.YouHaveEnteredAKeyOfType, productLicense.GetDescription(), "." });
					if (productLicense.Product == ProductLicense.ProductNames.RemoteDesktopManager || productLicense.Product == ProductLicense.ProductNames.WebRemoteDesktop)
					{
						string description = productLicense.GetDescription();
						if (productLicense.Type != ProductLicense.ProductTypes.Free)
						{
							description = string.Concat(description, " ", BusinessResources.ApplicationEdition_Enterprise);
						}
						txt = string.Concat(txt, " ", string.Format(MsgResources.ToUseThisLicenseYouMustDownloadXFromOurWebsite, description));
					}
				}
				DialogHelper.ShowError(txt);
				return false;
			}
			// The online check runs only for a non-trial serial in the enterprise edition. Results
			// other than the three handled here fall through and the serial is accepted.
			if (Model.IsEnterpriseEdition)
			{
				if (!RegistrationManager.IsTrialLicense(serial))
				{
					ValidateLicenseOnlineResult result = RDMOManager.SendRegistrationEnterprise(serial, Model.Email);
					if (result == ValidateLicenseOnlineResult.InvalidEmail)
					{
						DialogHelper.ShowError(MsgResources.UnableToValidateSerialNumberOnlineInvalidEmail);
						return false;
					}
					if (result == ValidateLicenseOnlineResult.InvalidSerial)
					{
						DialogHelper.ShowError(MsgResources.UnableToValidateSerialNumberOnlineInvalidSerial);
						return false;
					}
					if (result == ValidateLicenseOnlineResult.Blacklisted)
					{
						DialogHelper.ShowError(MsgResources.UnableToValidateSerialNumberOnlineBlackListed);
						return false;
					}
				}
			}
			// HasChanged becomes true only when the serial differs from the stored one, while
			// email and name are always written.
			if (serial != OptionManager.Options.RegistrationSerial)
			{
				OptionManager.Options.RegistrationSerial = serial;
				HasChanged = true;
			}
			OptionManager.Options.RegistrationEmail = email;
			OptionManager.Options.RegistrationName = name;
			OptionManager.Options.EditionSelected = true;
			OptionManager.Options.DontShowFreeUpgradePeriodOver = false;
			return true;
		}

		/// <summary>
		/// A null argument first asks the user to pick a data source type, which is cloned and
		/// given a new ID. Either way the edit sheet follows, and on OK the entry with the same ID
		/// is replaced in _dataSourceList.
		/// </summary>
		private void showDataSource(BaseConnectionDataSource dataSourceType = null)
		{
			try
			{
				if (dataSourceType == null)
				{
					using (AddDataSourceViewController addDataSourceViewController = new AddDataSourceViewController((
						from ds in Kernel.DataSourceTypeService.DataSourceTypes
						where ds.Security.IsLicensesSupported
						select ds).ToArray<BaseConnectionDataSource>()))
					{
						if (DialogHelper.RunSheetForController(addDataSourceViewController) != DialogResult.OK)
						{
							return;
						}
						dataSourceType = addDataSourceViewController.CurrentDataSourceType.Clone();
						dataSourceType.ID = Guid.NewGuid();
					}
				}
				using (DataSourceViewController dataSourceViewController = new DataSourceViewController(dataSourceType))
				{
					if (DialogHelper.RunSheetForController(dataSourceViewController) != DialogResult.OK)
					{
						return;
					}
				}
				_dataSourceList.Remove(_dataSourceList.FirstOrDefault<BaseConnectionDataSource>((BaseConnectionDataSource ds) => ds.ID == dataSourceType.ID));
				_dataSourceList.Add(dataSourceType);
			}
			finally
			{
				// The popup is rebuilt on every exit, including a cancel or an exception. When the
				// type picker is cancelled, dataSourceType is null and the first item is selected.
				LoadDataSource(dataSourceType);
			}
		}

		private void LoadDataSource(BaseConnectionDataSource dataSourceToSelect = null)
		{
			// Clears the popup's items before the bound array is replaced.
			pButDataSource.RemoveAllItems();
			List<RegistrationOptionViewModelCustom> registrationOptionViewModelCustoms = new List<RegistrationOptionViewModelCustom>();
			bool flag = true;
			foreach (BaseConnectionDataSource dataSource in _dataSourceList)
			{
				registrationOptionViewModelCustoms.Add(new RegistrationOptionViewModelCustom(dataSource));
			}
			// With no data sources, a single placeholder item keeps the popup non-empty and turns
			// DataSourceEdit off. For example, an empty list gives AvailableDataSource a length of
			// 1 and DataSourceEdit false.
			if (registrationOptionViewModelCustoms.Count < 1)
			{
				registrationOptionViewModelCustoms.Add(new RegistrationOptionViewModelCustom());
				flag = false;
			}
			AvailableDataSource = registrationOptionViewModelCustoms.ToArray();
			if (dataSourceToSelect == null)
			{
				SelectedDataSource = AvailableDataSource[0];
			}
			else
			{
				// Yields null when no item carries the requested ID.
				SelectedDataSource = AvailableDataSource.FirstOrDefault<RegistrationOptionViewModelCustom>((RegistrationOptionViewModelCustom vm) => vm.id == dataSourceToSelect.ID);
			}
			DataSourceEdit = flag;
		}

		/// <summary>
		/// Key-value wrapper shown in the data source popup. Name raises change notifications for
		/// bindings, and id links the item back to a BaseConnectionDataSource.
		/// </summary>
		private class RegistrationOptionViewModelCustom : NSObject
		{
			private string _name;

			private bool _freeType;

			private Guid _id;

			[Export("name")]
			public string Name
			{
				get
				{
					return _name;
				}
				set
				{
					WillChangeValue("name");
					_name = value;
					DidChangeValue("name");
				}
			}

			public Guid id
			{
				get
				{
					return _id;
				}
				set
				{
					_id = value;
				}
			}

			public RegistrationOptionViewModelCustom(BaseConnectionDataSource dataSource)
			{
				id = dataSource.ID;
				_name = dataSource.Name;
				_freeType = false;
			}

			/// <summary>
			/// Builds the placeholder item used when there are no data sources; its id is
			/// Guid.Empty.
			/// </summary>
			public RegistrationOptionViewModelCustom()
			{
				id = Guid.Empty;
				_name = Encoding.UTF8.GetString(new byte[] { 45, 45, 45 });
				_freeType = true;
			}
		}
	}
}
