/*
 * Shows the virtual machines on one server in a table and offers actions on them: power on, power
 * off, suspend, shut down or restart the guest, and open or save a console connection. Setup gets
 * credentials, then builds a VMwareClient on a background task and calls getVMs. getVMs stores the
 * list in Results and has ThreadManager.Invoke run showVMs on the main thread, which rebuilds the
 * VirtualMachineItem rows in ItemsController. Buttons are enabled through bindings to
 * key-value-observed properties whose setters call WillChangeValue/DidChangeValue. A 30-second
 * timer repeats the load when auto-refresh is on, and IsRefreshing keeps two loads from
 * overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.VMware;
using Foundation;
using ObjCRuntime;
using VimApi;
using Client;
using System.Timers;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedVMwareConsoleViewController")]
	public partial class EmbeddedVMwareConsoleViewController : BaseEmbeddedViewController
	{
		private NSButton connectButton;
		private NSButton newVmrcButton;
		private NSButton powerOffButton;
		private NSButton powerOnButton;
		private NSButton refreshButton;
		private NSButton restartGuestButton;
		private NSButton shutdownGuestButton;
		private NSButton suspendButton;
		/// <summary>
		/// Lower-cased filter text, or null when there is no filter; rows are kept when the name or
		/// the path contains it.
		/// </summary>
		private string filterText;
		/// <summary>
		/// Cached tools state for the selected VM, set by SetControlStates; the getter reads it
		/// only when no row is clicked.
		/// </summary>
		private bool hasGuestToolsRunning;
		private bool hasSelection;
		private bool isLoadingVMRC;
		/// <summary>
		/// Cached power state for the selected VM, set by SetControlStates and read when no row is
		/// clicked.
		/// </summary>
		private bool isPoweredOn;
		private bool isRefreshing;

		/// <summary>
		/// Used when the Objective-C runtime creates the controller from a native handle, for
		/// example when it is loaded from a nib.
		/// </summary>
		public EmbeddedVMwareConsoleViewController(nint handle) : base(handle)
		{
		}

		public EmbeddedVMwareConsoleViewController(EmbeddedConnectionResult result) : base(result, "")
		{
		}

		#region Outlets

		[Outlet]
		private global::Client.Controls.ActionBar abVMActions { get; set; }

		[Outlet]
		private NSArrayController ItemsController { get; set; }

		[Outlet]
		private NSTableView ItemsTable { get; set; }

		[Outlet]
		private NSProgressIndicator loadingSpinner { get; set; }

		#endregion

		#region IBAction

		/// <summary>
		/// Finds the target VM from the clicked row first, then from the first selected object;
		/// ClickedRow is -1 when the action did not come from a click on a row.
		/// </summary>
		[Action("RowDoubleClick:")]
		private void RowDoubleClick(NSObject sender)
		{
			VirtualMachineItem guestVmMo = null;

			if (ItemsTable.ClickedRow >= 0)
				guestVmMo = ItemsController.ArrangedObjects()[ItemsTable.ClickedRow] as VirtualMachineItem;
			if (guestVmMo == null)
			{
				if (ItemsController.SelectedObjects.Any())
					guestVmMo = ItemsController.SelectedObjects[0] as VirtualMachineItem;
			}

			if (guestVmMo != null)
			{
				var newConnection =
					ConnectionManager
						.CreateConnectionDynamicInstance(Business.ConnectionType.VMWare, false);
				// The new console opens embedded only when the parent connection's category is the
				// remote player.
				newConnection.OpenEmbedded = Connection.VMWare.VMWareCategory ==
				                             VMWareConsoleCategory.VMWareRemotePlayer;
				newConnection.Name = guestVmMo.Name;
				var addOnCfg = VmrcConfiguration.FromXml(newConnection.AddOn.Properties);
				addOnCfg.Hostname = Connection.VMWare.Server;
				addOnCfg.UserName = Connection.VMWare.UserName;
				addOnCfg.Password = Connection.VMWare.Password;
				addOnCfg.VMWareConsole = VMWareConsoleType.Vmrc;
				addOnCfg.VMid = guestVmMo.Id;
				newConnection.ConnectionSubType = "";
				newConnection.AddOn.Properties = addOnCfg.ToXml();

				ConnectionResult result = ConnectionManager.OpenConnection(newConnection);
			}
		}

		/// <summary>
		/// Disposes each outlet that is still set and clears its reference, so a second call does
		/// nothing; being declared new, it runs only when called through this type.
		/// </summary>
		private new void UnloadNibObjects()
		{
			if (abVMActions != null)
			{
				abVMActions.Dispose();
				abVMActions = null;
			}
			
			if (ItemsController != null)
			{
				ItemsController.Dispose();
				ItemsController = null;
			}
			
			if (ItemsTable != null)
			{
				ItemsTable.Dispose();
				ItemsTable = null;
			}
			
			if (loadingSpinner != null)
			{
				loadingSpinner.Dispose();
				loadingSpinner = null;
			}
		}

		#endregion

		#region Business logic

		/// <summary>
		/// Casts base.View, so it throws if the loaded view is not an EmbeddedVMwareConsoleView.
		/// </summary>
		public new EmbeddedVMwareConsoleView View => (EmbeddedVMwareConsoleView) base.View;

		/// <summary>
		/// Backed by the global options, so the choice persists beyond this controller; the setter
		/// also turns the timer on or off, which needs the RefreshTimer that Setup creates.
		/// </summary>
		[Export("autoRefresh")]
		bool AutoRefresh
		{
			get { return OptionManager.Options.AutoRefreshVMwareHostSystem; }
			set
			{
				WillChangeValue("autoRefresh");
				OptionManager.Options.AutoRefreshVMwareHostSystem = value;
				autoRefreshChanged();
				DidChangeValue("autoRefresh");
			}
		}
		private VMwareClient Client { get; set; }

		/// <summary>
		/// The value is lower-cased once here so that reloadView can compare it with lower-cased
		/// names and paths; each set rebuilds the table.
		/// </summary>
		[Export("filter")]
		string Filter
		{
			get { return filterText; }
			set
			{
				WillChangeValue("filter");

				if (value != null)
					filterText = value.ToLower();
				else
					filterText = null;

				reloadView();
				DidChangeValue("filter");
			}
		}
		
		[Export("hasGuestToolsRunning")]
		bool HasGuestToolsRunning
		{
			// For a clicked row the state is computed live from Results; otherwise the cached
			// field counts only while something is selected, and false is returned when nothing
			// is.
			get
			{
				nint clickedRow = this.ItemsTable.ClickedRow;
				VirtualMachineItem vm = null;
				if (clickedRow >= 0)
				{
					vm = this.ItemsController.ArrangedObjects()[clickedRow] as VirtualMachineItem;
					return checkToolStatus(vm.Id);
				}

				if (vm == null)
				{
					if (ItemsController.SelectedObjects.Any())
					{
						return (hasGuestToolsRunning);
					}
				}
				return false;
			}
			set
			{
				WillChangeValue("hasGuestToolsRunning");
				hasGuestToolsRunning = value;
				DidChangeValue("hasGuestToolsRunning");
			}
		}

		[Export("hasSelection")]
		bool HasSelection
		{
			// A clicked row counts as a selection, so the buttons also work for a row that was
			// clicked without being selected.
			get
			{
				if (ItemsTable.ClickedRow >= 0)
				{
					return (true);
				}
				return hasSelection;
			}
			set
			{
				WillChangeValue("hasSelection");
				hasSelection = value;
				DidChangeValue("hasSelection");
			}
		}

		[Export("isLoadingVMRC")]
		bool IsLoadingVMRC
		{
			get { return isLoadingVMRC; }
			set
			{
				WillChangeValue("isRefreshing");
				isLoadingVMRC = value;
				DidChangeValue("isRefreshing");
			}
		}

		/// <summary>
		/// Bound to the connect button's fourth enabled binding through a negating transformer.
		/// </summary>
		[Export("isPoweredOn")]
		bool IsPoweredOn
		{
			// Same rule as HasGuestToolsRunning, except that the cached field is returned whenever
			// no row is clicked, whether or not anything is selected.
			get
			{
				nint clickedRow = this.ItemsTable.ClickedRow;
				VirtualMachineItem vm = null;
				if (clickedRow >= 0)
				{
					vm = this.ItemsController.ArrangedObjects()[clickedRow] as VirtualMachineItem;
					return checkStatus(vm.Id);
				}

				if (vm == null)
				{
					return isPoweredOn;
				}
				return false;
			}
			set
			{
				WillChangeValue("isPoweredOn");
				isPoweredOn = value;
				DidChangeValue("isPoweredOn");
			}
		}

		/// <summary>
		/// True from Setup or a refresh request until the finally block of getVMs; its negated
		/// bindings disable every button while a load runs.
		/// </summary>
		[Export("isRefreshing")]
		bool IsRefreshing
		{
			get { return isRefreshing; }
			set
			{
				WillChangeValue("isRefreshing");
				isRefreshing = value;
				DidChangeValue("isRefreshing");
			}
		}

		/// <summary>
		/// Id of the selected VM, or empty when none is selected; used to recompute button state
		/// and to select the same VM again after the table is rebuilt.
		/// </summary>
		private string LastSelectedId { get; set; }

		/// <summary>
		/// Created in Setup; a System.Timers.Timer raises Elapsed on a thread-pool thread, which is
		/// why the timer handler marshals its UI work.
		/// </summary>
		private System.Timers.Timer RefreshTimer { get; set; }

		/// <summary>
		/// The full unfiltered list from the last load; table rows are built from it, and every
		/// action looks up its VM here by Id.
		/// </summary>
		private List<VMwareResult> Results { get; set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			abVMActions.TranslatesAutoresizingMaskIntoConstraints = false;

			// Each button sends the selector named here to this controller, matching one of the
			// Export attributes below.
			powerOnButton = abVMActions.AddActionButton(this, new Selector("powerOnVM:"), Resources.OpenedTemplate, UIResources.butPowerOn);
			powerOffButton = abVMActions.AddActionButton(this, new Selector("powerOffVM:"), Resources.StopServiceTemplate, UIResources.butPowerOff);
			suspendButton = abVMActions.AddActionButton(this, new Selector("suspendVM:"), Resources.SuspendServiceTemplate, UIResources.butSuspend);
			shutdownGuestButton = abVMActions.AddActionButton(this, new Selector("shutdownGuest:"), Resources.ShutdownTemplate, UIResources.butShutDownGuest);
			restartGuestButton = abVMActions.AddActionButton(this, new Selector("restartGuest:"), Resources.RestartTemplate, UIResources.butRestartGuest);
			connectButton = abVMActions.AddActionButton(this, new Selector("connectToVm:"), Resources.ConnectTemplate, UIResources.butConnect);
			newVmrcButton = abVMActions.AddActionButton(this, new Selector("newVMRC:"), Resources.VMRCTemplate, UIResources.butNew);
			refreshButton = abVMActions.AddActionButton(this, new Selector("refreshVMs:"), NSImage.ImageNamed(NSImageName.RefreshTemplate), UIResources.butRefresh);

			ItemsTable.SelectionDidChange += RowSelected;

			// AppKit combines enabled, enabled2, enabled3 and so on with a logical AND, so power
			// on is enabled only when the VM is not powered on, a row is selected and no refresh
			// is running.
			powerOnButton.Bind(new NSString("enabled"), this, "isPoweredOn", NegateBooleanOptions());
			powerOnButton.Bind(new NSString("enabled2"), this, "hasSelection", ObjectHelper.NSDictionaryEmpty);
			powerOnButton.Bind(new NSString("enabled3"), this, "isRefreshing", NegateBooleanOptions());

			powerOffButton.Bind(new NSString("enabled"), this, "isPoweredOn", ObjectHelper.NSDictionaryEmpty);
			powerOffButton.Bind(new NSString("enabled2"), this, "hasSelection", ObjectHelper.NSDictionaryEmpty);
			powerOffButton.Bind(new NSString("enabled3"), this, "isRefreshing", NegateBooleanOptions());

			suspendButton.Bind(new NSString("enabled"), this, "isPoweredOn", ObjectHelper.NSDictionaryEmpty);
			suspendButton.Bind(new NSString("enabled2"), this, "hasSelection", ObjectHelper.NSDictionaryEmpty);
			suspendButton.Bind(new NSString("enabled3"), this, "isRefreshing", NegateBooleanOptions());

			shutdownGuestButton.Bind(new NSString("enabled"), this, "hasGuestToolsRunning", ObjectHelper.NSDictionaryEmpty);
			shutdownGuestButton.Bind(new NSString("enabled2"), this, "hasSelection", ObjectHelper.NSDictionaryEmpty);
			shutdownGuestButton.Bind(new NSString("enabled3"), this, "isRefreshing", NegateBooleanOptions());

			restartGuestButton.Bind(new NSString("enabled"), this, "hasGuestToolsRunning", ObjectHelper.NSDictionaryEmpty);
			restartGuestButton.Bind(new NSString("enabled2"), this, "hasSelection", ObjectHelper.NSDictionaryEmpty);
			restartGuestButton.Bind(new NSString("enabled3"), this, "isRefreshing", NegateBooleanOptions());

			connectButton.Bind(new NSString("enabled"), this, "isPoweredOn", ObjectHelper.NSDictionaryEmpty);
			connectButton.Bind(new NSString("enabled2"), this, "hasSelection", ObjectHelper.NSDictionaryEmpty);
			connectButton.Bind(new NSString("enabled3"), this, "isRefreshing", NegateBooleanOptions());
			connectButton.Bind(new NSString("enabled4"), this, "isLoadingVMRC", NegateBooleanOptions());

			newVmrcButton.Bind(new NSString("enabled"), this, "hasSelection", ObjectHelper.NSDictionaryEmpty);
			newVmrcButton.Bind(new NSString("enabled2"), this, "isRefreshing", NegateBooleanOptions());

			refreshButton.Bind(new NSString("enabled"), this, "isRefreshing", NegateBooleanOptions());
		}

		/// <summary>
		/// Binding options that apply the negate-boolean value transformer, so a true property
		/// disables the bound button.
		/// </summary>
		private static NSDictionary NegateBooleanOptions()
		{
			return NSDictionary.FromObjectAndKey(global::Client.AppkitConstants.NSNegateBooleanTransformerName,
				global::Client.AppkitConstants.NSValueTransformerNameBindingOption);
		}

		/// <summary>
		/// Recomputes the power and tools state of the selected VM from Results and pushes both
		/// through their setters so the bound buttons update.
		/// </summary>
		public override void SetControlStates()
		{
			base.SetControlStates();
			if (!string.IsNullOrEmpty(LastSelectedId))
			{
				IsPoweredOn = checkStatus(LastSelectedId);
				HasGuestToolsRunning = checkToolStatus(LastSelectedId);
			}
		}

		/// <summary>
		/// Without a server, a message is shown and no client is created; without a username or
		/// password, a login sheet asks for them, and cancelling it closes the controller.
		/// </summary>
		public override bool Setup(Business.Connection connection, OpenConnectionMode openConnectionMode)
		{
			var vmwareConnection = connection.VMWare;
			IsRefreshing = true;

			if (string.IsNullOrEmpty(vmwareConnection.Server))
			{
				UIHelper.ShowMessage(MsgResources.CouldNotConnectToVMwareServer);
				return base.Setup(connection, openConnectionMode);
			}

			if (string.IsNullOrEmpty(vmwareConnection.UserName) || string.IsNullOrEmpty(vmwareConnection.Password))
			{
				var loginController = new LoginUsernamePasswordViewController(vmwareConnection.UserName,
					vmwareConnection.Password, UIResources.FrmVMWareLogin_WizardTitle,
					ImageResources.SessionVMWareConsoleLarge);
				var loginResult = DialogHelper.RunSheetForController(loginController);
				// && binds tighter than ||, so the controller closes when the sheet is not
				// confirmed with OK or when both fields are empty; filling in one field is enough
				// to go on.
				if (string.IsNullOrEmpty(loginController.Username) && string.IsNullOrEmpty(loginController.Password)
				    || loginResult != DialogResult.OK)
				{
					Close();
					return base.Setup(connection, openConnectionMode);
				}

				// The entered credentials are written back onto the connection object, and later
				// consoles are built from them.
				vmwareConnection.UserName = loginController.Username;
				vmwareConnection.Password = loginController.Password;
			}

			loadingSpinner.StartAnimation(this);
			// 30000 ms gives one refresh every 30 seconds; AutoReset repeats it, but it runs only
			// while the option is on.
			RefreshTimer = new System.Timers.Timer(30000d);
			RefreshTimer.Elapsed += refreshVMs;
			RefreshTimer.AutoReset = true;
			RefreshTimer.Enabled = OptionManager.Options.AutoRefreshVMwareHostSystem;

			// The client is created and the list is fetched on the thread pool so the window stays
			// responsive; getVMs sends its UI work back to the main thread.
			Task.Run(() =>
			{
				Client = new VMwareClient(vmwareConnection.Server, vmwareConnection.UserName, vmwareConnection.Password);
				getVMs();
			});

			return base.Setup(connection, openConnectionMode);
		}

		#region VMware Actions

		/// <summary>
		/// Opens a console for the target VM the same way a double-click does.
		/// </summary>
		[Export("connectToVm:")]
		void connectToVm(NSObject sender)
		{
			RowDoubleClick(sender);
		}

		/// <summary>
		/// The checks run in order: tools not installed comes first, then running; any other state,
		/// such as installed but not running, gets the out-of-date icon.
		/// </summary>
		private NSImage getToolIcon(VimApi.VirtualMachineGuestSummary vm)
		{
			if (vm.toolsVersionStatus2 == "guestToolsNotInstalled")
			{
				return ImageResources.StatusVMToolsNotReadySmall;
			}

			if (vm.toolsRunningStatus == "guestToolsRunning")
			{
				return ImageResources.StatusVMToolsReadySmall;
			}

			return ImageResources.StatusVMToolsOutOfDateSmall;
		}

		/// <summary>
		/// Uses the same order as getToolIcon, so the tooltip always matches the icon.
		/// </summary>
		private string getToolTip(VimApi.VirtualMachineGuestSummary vm)
		{
			if (vm.toolsVersionStatus2 == "guestToolsNotInstalled")
			{
				return BusinessResources.VirtualMachineToolsVersionStatus_guestToolsNotInstalled;
			}

			if (vm.toolsRunningStatus == "guestToolsRunning")
			{
				return BusinessResources.VirtualMachineToolsRunningStatus_guestToolsRunning;
			}

			return BusinessResources.VirtualMachineToolsVersionStatus_guestToolsNeedUpgrade;
		}

		/// <summary>
		/// Runs off the main thread, so each UI update goes through ThreadManager.Invoke.
		/// </summary>
		private void getVMs()
		{
			try
			{
				Results = Client.GetVMList();

				ThreadManager.Invoke(() => { showVMs(); }, false);
			}
			catch (Exception ex)
			{
				// On failure the timer is stopped so a failing server is not polled, and the error
				// message not repeated, every 30 seconds.
				ThreadManager.Invoke(() =>
				{
					if (RefreshTimer != null)
						RefreshTimer.Enabled = false;
					LogManager.LogError(ex.Message);
					UIHelper.ShowMessage(MsgResources.CouldNotLoadVirtualMachines);
				}, false);
			}
			finally
			{
				// Runs after both success and failure, so the spinner stops and the buttons are
				// enabled again either way.
				ThreadManager.Invoke(() =>
				{
					IsRefreshing = false;
					loadingSpinner.StopAnimation(this);
				}, false);
			}
		}
		
		/// <summary>
		/// Builds a saved console connection for the target VM, taken from the clicked row or else
		/// from LastSelectedId and fetched fresh from the server; any exception is logged only.
		/// </summary>
		[Export("newVMRC:")]
		void newVMRC(NSObject sender)
		{
			try
			{
				VMwareResult virtualMachine = null;
				var clickedRow = this.ItemsTable.ClickedRow;
				VirtualMachineItem vm = null;
				if (clickedRow >= 0)
				{
					vm = this.ItemsController.ArrangedObjects()[clickedRow] as VirtualMachineItem;
					virtualMachine = Client.GetVM(vm.Id);
				}

				if (virtualMachine == null && !String.IsNullOrEmpty(LastSelectedId))
				{
					virtualMachine = Client.GetVM(LastSelectedId);
				}

				if (virtualMachine == null)
				{
					return;
				}

				var parentConnection = Connection;
				if (parentConnection == null)
					return;

				var curConnection =
					ConnectionManager.CreateConnectionInstance(Business.ConnectionType.VMWare, false);
				curConnection.ConnectionSubType = "";
				curConnection.Name = virtualMachine.Name;
				var addOnCfg = VmrcConfiguration.FromXml(curConnection.AddOn.Properties);

				// Credentials come first from the parent connection through ConnectionManager, and
				// fall back to the VMware fields when they are empty.
				addOnCfg.UserName = ConnectionManager.ExtractUserName(parentConnection, true);
				addOnCfg.Password = ConnectionManager.ExtractPassword(parentConnection, true);

				if (string.IsNullOrEmpty(addOnCfg.UserName))
				{
					addOnCfg.UserName = Connection.VMWare.UserName;
				}

				if (string.IsNullOrEmpty(addOnCfg.Password))
				{
					addOnCfg.Password = Connection.VMWare.Password;
				}

				addOnCfg.Hostname = parentConnection.Host;
				addOnCfg.VMName = virtualMachine.Name;
				addOnCfg.VMid = virtualMachine.Id;
				addOnCfg.VMWareConsole = VMWareConsoleType.Vmrc;
				curConnection.AddOn.Properties = addOnCfg.ToXml();

				// The sheet decides where the connection goes: None adds it as a top-level
				// connection, OK adds it under the current connection, and any other result adds
				// nothing.
				switch (DialogHelper
					.RunSheetForController(new NewItemTypeSelectionViewController
					{
						CurrentConnectionName = parentConnection.NameExpanded
					}))
				{
					case DialogResult.None:
						ActionManager.AddConnection(curConnection, true, true, false);

						break;
					case DialogResult.OK:
						ActionManager.AddSubConnection(Connection, curConnection, true);
						break;
				}
			}
			catch (Exception e)
			{
				LogManager.LogError(e.Message);
			}
		}

		[Export("powerOffVM:")]
		void powerOffVM(NSObject sender)
		{
			// The clicked row is read before the modal question runs, so the target is the row
			// clicked when the action started.
			var clickedRow = this.ItemsTable.ClickedRow;
			if (UIHelper.ShowQuestion(MsgResources.PowerOffVMwareVirtualMachine, false) ==
			    DialogResult.Yes)
			{
				VirtualMachineItem vm = null;
				if (clickedRow >= 0)
				{
					vm = ItemsController.ArrangedObjects()[clickedRow] as VirtualMachineItem;
				}

				if (vm == null)
				{
					if (ItemsController.SelectedObjects.Any())
					{
						vm = ItemsController.SelectedObjects[0] as VirtualMachineItem;
					}
				}

				if (vm == null)
					return;

				// Looks the VM up in Results by Id; PowerOffVM returns a server task, and
				// UntilTaskComplete runs the callback that refreshes this VM's row.
				var virtualMachine = Results.FirstOrDefault(result =>
					result.Id == vm.Id);

				try
				{
					var task = Client.PowerOffVM(virtualMachine);
					Client.UntilTaskComplete(task, () => { UpdateVirtualMachine(virtualMachine); });
				}
				catch (Exception e)
				{
					LogManager.LogError(e);
				}
			}
		}

		[Export("powerOnVM:")]
		void powerOnVM(NSObject sender)
		{
			// Same flow as powerOffVM: capture the clicked row, confirm, resolve the VM, start the
			// task and refresh the row when the task completes.
			var clickedRow = this.ItemsTable.ClickedRow;
			if (UIHelper.ShowQuestion(MsgResources.PowerOnVMwareVirtualMachine, false) ==
			    DialogResult.Yes)
			{
				VirtualMachineItem vm = null;
				if (clickedRow >= 0)
				{
					vm = ItemsController.ArrangedObjects()[clickedRow] as VirtualMachineItem;
				}

				if (vm == null)
				{
					if (ItemsController.SelectedObjects.Any())
					{
						vm = ItemsController.SelectedObjects[0] as VirtualMachineItem;
					}
				}

				if (vm == null)
					return;

				var virtualMachine = Results.FirstOrDefault(result =>
					result.Id == vm.Id);
				try
				{
					var task = Client.PowerOnVM(virtualMachine);
					Client.UntilTaskComplete(task, () => { UpdateVirtualMachine(virtualMachine); });
				}
				catch (Exception e)
				{
					LogManager.LogError(e);
				}
			}
		}
		
		/// <summary>
		/// Powered off and any unknown state share the plain virtual machine icon.
		/// </summary>
		private NSImage getVMPowerStateIcon(VirtualMachinePowerState state)
		{
			switch (state)
			{
				case VirtualMachinePowerState.poweredOn:
					return ImageResources.StatusVMwarePoweredOnSmall;
				case VirtualMachinePowerState.poweredOff:
					return ImageResources.StatusVMwareVirtualMachineSmall;
				case VirtualMachinePowerState.suspended:
					return ImageResources.StatusVMwareSuspendedSmall;
				default:
					return ImageResources.StatusVMwareVirtualMachineSmall;
			}
		}

		/// <summary>
		/// Unknown states are shown as powered off, in step with the icon.
		/// </summary>
		private string getVMPowerStateName(VirtualMachinePowerState state)
		{
			switch (state)
			{
				case VirtualMachinePowerState.poweredOn:
					return BusinessResources.VirtualMachinePowerState_poweredOn;
				case VirtualMachinePowerState.poweredOff:
					return BusinessResources.VirtualMachinePowerState_poweredOff;
				case VirtualMachinePowerState.suspended:
					return BusinessResources.VirtualMachinePowerState_suspended;
				default:
					return BusinessResources.VirtualMachinePowerState_poweredOff;
			}
		}

		/// <summary>
		/// Timer handler: it runs on a timer thread, so the flag and spinner are set through
		/// ThreadManager.Invoke before the load is started on the thread pool.
		/// </summary>
		private void refreshVMs(object timer, ElapsedEventArgs e)
		{
			if (!IsRefreshing)
			{
				ThreadManager.Invoke(() =>
				{
					IsRefreshing = true;
					loadingSpinner.StartAnimation(this);
				}, false);

				Task.Run(() => getVMs());
			}
		}

		/// <summary>
		/// Button handler: actions arrive on the main thread, so it touches the spinner and flag
		/// directly.
		/// </summary>
		[Export("refreshVMs:")]
		void refreshVMs(NSObject sender)
		{
			if (!IsRefreshing)
			{
				loadingSpinner.StartAnimation(this);
				IsRefreshing = true;
				Task.Run(() => getVMs());
			}
		}

		/// <summary>
		/// Unlike the power actions, there is no task to wait on here; the row is refreshed as soon
		/// as RestartGuest returns.
		/// </summary>
		[Export("restartGuest:")]
		void restartGuest(NSObject sender)
		{
			var clickedRow = this.ItemsTable.ClickedRow;
			if (UIHelper.ShowQuestion(MsgResources.RestartGuestVMwareVirtualMachine, false) ==
			    DialogResult.Yes)
			{
				VirtualMachineItem vm = null;
				if (clickedRow >= 0)
				{
					vm = ItemsController.ArrangedObjects()[clickedRow] as VirtualMachineItem;
				}

				if (vm == null)
				{
					if (ItemsController.SelectedObjects.Any())
					{
						vm = ItemsController.SelectedObjects[0] as VirtualMachineItem;
					}
				}

				if (vm == null)
					return;

				var virtualMachine = Results.FirstOrDefault(result =>
					result.Id == vm.Id);

				try
				{
					Client.RestartGuest(virtualMachine);
					UpdateVirtualMachine(virtualMachine);
				}
				catch (Exception e)
				{
					LogManager.LogError(e);
				}
			}
		}

		/// <summary>
		/// Also called with null arguments from UpdateVirtualMachine to recompute button state.
		/// SetControlStates runs before HasSelection is set, so the power and tools flags are
		/// already current when the selection binding changes.
		/// </summary>
		private void RowSelected(object sender, EventArgs e)
		{
			if (ItemsController.SelectedObjects.Any())
			{
				var vm = ItemsController.SelectedObjects[0] as VirtualMachineItem;
				var selectedVm = Results.FirstOrDefault(result =>
					result.Id == vm.Id);
				LastSelectedId = selectedVm.Id;
				SetControlStates();
				HasSelection = true;
			}
			else
			{
				LastSelectedId = string.Empty;
				HasSelection = false;
			}
		}

		private void autoRefreshChanged()
		{
			RefreshTimer.Enabled = OptionManager.Options.AutoRefreshVMwareHostSystem;
		}

		/// <summary>
		/// Selects the row whose Id matches LastSelectedId; for example, if it matches the third
		/// arranged row, SelectionIndex becomes 2. Nothing happens when the Id is empty or no row
		/// matches.
		/// </summary>
		private void newVmCreated()
		{
			if (!string.IsNullOrEmpty(LastSelectedId))
			{
				var guests = ItemsController.ArrangedObjects().Cast<VirtualMachineItem>().ToList();
				var selectedIndex = guests.FindIndex(item =>
					item.Id == LastSelectedId);
				if (selectedIndex >= 0)
					ItemsController.SelectionIndex = Convert.ToUInt64(selectedIndex);
			}
		}

		/// <summary>
		/// Same flow as restartGuest: confirm, resolve the VM from the clicked row or the
		/// selection, send the request, then refresh its row.
		/// </summary>
		[Export("shutdownGuest:")]
		void shutdownGuest(NSObject sender)
		{
			var clickedRow = this.ItemsTable.ClickedRow;
			if (UIHelper.ShowQuestion(MsgResources.ShotDownGuestVMwareVirtualMachine, false) ==
			    DialogResult.Yes)
			{
				VirtualMachineItem vm = null;
				if (clickedRow >= 0)
				{
					vm = ItemsController.ArrangedObjects()[clickedRow] as VirtualMachineItem;
				}

				if (vm == null)
				{
					if (ItemsController.SelectedObjects.Any())
					{
						vm = ItemsController.SelectedObjects[0] as VirtualMachineItem;
					}
				}

				if (vm == null)
					return;

				var virtualMachine = Results.FirstOrDefault(result =>
					result.Id == vm.Id);

				try
				{
					Client.ShutdownGuest(virtualMachine);
					UpdateVirtualMachine(virtualMachine);
				}
				catch (Exception e)
				{
					LogManager.LogError(e);
				}
			}
		}

		/// <summary>
		/// Same flow as powerOffVM, but with a suspend task.
		/// </summary>
		[Export("suspendVM:")]
		void suspendVM(NSObject sender)
		{
			var clickedRow = this.ItemsTable.ClickedRow;
			if (UIHelper.ShowQuestion(MsgResources.SuspendVMwareVirtualMachine, false) ==
			    DialogResult.Yes)
			{
				VirtualMachineItem vm = null;
				if (clickedRow >= 0)
				{
					vm = ItemsController.ArrangedObjects()[clickedRow] as VirtualMachineItem;
				}

				if (vm == null)
				{
					if (ItemsController.SelectedObjects.Any())
					{
						vm = ItemsController.SelectedObjects[0] as VirtualMachineItem;
					}
				}

				if (vm == null)
					return;

				var virtualMachine = Results.FirstOrDefault(result =>
					result.Id == vm.Id);

				try
				{
					var task = Client.SuspendVM(virtualMachine);
					Client.UntilTaskComplete(task, () => { UpdateVirtualMachine(virtualMachine); });
				}
				catch (Exception e)
				{
					LogManager.LogError(e);
				}
			}
		}

		/// <summary>
		/// Fetches the VM again, replaces its entry in Results at the same index, then changes the
		/// existing row in place on the main thread; because the item's setters raise change
		/// notifications, the table updates without a rebuild.
		/// </summary>
		private void UpdateVirtualMachine(VMwareResult vm)
		{
			try
			{
				vm = Client.GetVM(vm.Id);
				var foundIndex = Results.FindIndex(result =>
					result.Id == vm.Id);
				Results[foundIndex] = vm;

				ThreadManager.Invoke(() =>
				{
					var guests = ItemsController.ArrangedObjects().Cast<VirtualMachineItem>();
					var updatedGuest =
						guests.FirstOrDefault(item => item.Id == vm.Id);

					if (updatedGuest != null)
					{
						//Get memory usage
						float guestMemoryUsage = vm.QuickStats.guestMemoryUsage;
						float configMemory = vm.ConfigSummary.memorySizeMB;
						// The percentage is guest memory in use over configured memory; for
						// example, 1024 of 4096 MB gives 25.
						var guestMemoryPercentage = Convert.ToInt32(guestMemoryUsage / configMemory * 100f);

						updatedGuest.Note = vm.Note;
						updatedGuest.Name = vm.Name;
						updatedGuest.CpuUsageMhz = vm.QuickStats.overallCpuUsage.ToString();
						updatedGuest.HostMemoryMb = vm.QuickStats.hostMemoryUsage.ToString();
						updatedGuest.PowerImage = getVMPowerStateIcon(vm.Status);
						updatedGuest.Status = getVMPowerStateName(vm.Status);
						updatedGuest.GuestImage = getToolIcon(vm.GuestSummary);
						updatedGuest.GuestMemoryPercent = guestMemoryPercentage.ToString();
						updatedGuest.GuestToolTip = getToolTip(vm.GuestSummary);
						updatedGuest.Path = vm.ConfigSummary.vmPathName;

						RowSelected(null, null);
					}
				}, false);
			}
			catch (Exception e)
			{
				LogManager.LogError(e);
				UIHelper.ShowMessage(MsgResources.CouldNotUpdateVirtualMachine);
			}
		}

		/// <summary>
		/// True only when the guest tools are running and the VM is also powered on, so the guest
		/// buttons stay disabled for a stopped VM.
		/// </summary>
		private bool checkToolStatus(string id)
		{
			var found = Results.FirstOrDefault(result =>
				result.Id == id);
			return (found.GuestSummary.toolsRunningStatus == "guestToolsRunning" &&
			        checkStatus(id));
		}

		/// <summary>
		/// Looks the VM up in Results by Id and compares its power state with poweredOn.
		/// </summary>
		private bool checkStatus(string id)
		{
			var found = Results.FirstOrDefault(result =>
				result.Id == id);
			return (found.Status == VirtualMachinePowerState.poweredOn);
		}

		#endregion

		#region Good old Table actions

		/// <summary>
		/// Empties the controller by removing the index range from 0 to its current count, and
		/// leaves the table empty when there are no results.
		/// </summary>
		private void reloadView()
		{
			var rowRange = new NSRange(0, ItemsController.ArrangedObjects().Length);
			ItemsController.Remove(NSIndexSet.FromNSRange(rowRange));
			var virtualMachineList = Results;
			if (virtualMachineList == null || virtualMachineList.Count == 0)
				return;

			//Filter object
			if (!string.IsNullOrEmpty(filterText))
			{
				// With the filter "web", a VM named "Web-02" matches because both sides are
				// compared in lower case.
				virtualMachineList = virtualMachineList.Where(result =>
					result.Name.ToLower().Contains(filterText)
					|| result.ConfigSummary.vmPathName.ToLower().Contains(filterText)).ToList();
			}

			virtualMachineList.ForEach(addVirtualMachineItem);

			// Clearing the Id first means newVmCreated finds nothing to select, so a change of
			// filter leaves no row selected.
			LastSelectedId = string.Empty;
			newVmCreated();
		}

		/// <summary>
		/// Same rebuild as reloadView, but it keeps LastSelectedId, so after a load the previously
		/// selected VM is selected again.
		/// </summary>
		private void showVMs()
		{
			var rowRange = new NSRange(0, ItemsController.ArrangedObjects().Length);
			ItemsController.Remove(NSIndexSet.FromNSRange(rowRange));
			var virtualMachineList = Results;

			//Filter object
			if (!string.IsNullOrEmpty(filterText))
			{
				virtualMachineList = virtualMachineList.Where(result =>
					result.Name.ToLower().Contains(filterText)
					|| result.ConfigSummary.vmPathName.ToLower().Contains(filterText)).ToList();
			}

			virtualMachineList.ForEach(addVirtualMachineItem);

			newVmCreated();
		}

		/// <summary>
		/// Builds one row from a result; the numbers are stored as strings for display, and the
		/// memory percentage is computed as in UpdateVirtualMachine.
		/// </summary>
		private void addVirtualMachineItem(VMwareResult result)
		{
			//Get memory usage
			float guestMemoryUsage = result.QuickStats.guestMemoryUsage;
			float configMemory = result.ConfigSummary.memorySizeMB;
			var guestMemoryPercentage = Convert.ToInt32(guestMemoryUsage / configMemory * 100f);

			ItemsController.AddObject(new VirtualMachineItem()
			{
				Id = result.Id,
				Note = result.Note,
				Name = result.Name,
				CpuUsageMhz = result.QuickStats.overallCpuUsage.ToString(),
				HostMemoryMb = result.QuickStats.hostMemoryUsage.ToString(),
				PowerImage = getVMPowerStateIcon(result.Status),
				Status = getVMPowerStateName(result.Status),
				GuestImage = getToolIcon(result.GuestSummary),
				GuestMemoryPercent = guestMemoryPercentage.ToString(),
				GuestToolTip = getToolTip(result.GuestSummary),
				Path = result.ConfigSummary.vmPathName
			});
		}
		
		#endregion
		#endregion

		/// <summary>
		/// Row model for the table: each property is exported under a key and announces its
		/// changes, so bound cells update when UpdateVirtualMachine changes a field in place.
		/// </summary>
		private class VirtualMachineItem : NSObject
		{
			private string cpuUsageMhz;
			private NSImage guestImage;
			private string guestMemoryPercent;
			private string guestToolTip;
			private string hostMemoryMb;
			private string id;
			private string name;
			private string note;
			private string path;
			private NSImage powerImage;
			private string status;

			[Export("cpuUsageMhz")]
			public string CpuUsageMhz
			{
				get { return cpuUsageMhz; }
				set
				{
					WillChangeValue("cpuUsageMhz");
					cpuUsageMhz = value;
					DidChangeValue("cpuUsageMhz");
				}
			}

			[Export("guestImage")]
			public NSImage GuestImage
			{
				get { return guestImage; }
				set
				{
					WillChangeValue("guestImage");
					guestImage = value;
					DidChangeValue("guestImage");
				}
			}

			[Export("guestMemoryPercent")]
			public string GuestMemoryPercent
			{
				get { return guestMemoryPercent; }
				set
				{
					WillChangeValue("guestMemoryPercent");
					guestMemoryPercent = value;
					DidChangeValue("guestMemoryPercent");
				}
			}

			[Export("guestToolTip")]
			public string GuestToolTip
			{
				get { return guestToolTip; }
				set
				{
					WillChangeValue("guestToolTip");
					guestToolTip = value;
					DidChangeValue("guestToolTip");
				}
			}

			[Export("hostMemoryMb")]
			public string HostMemoryMb
			{
				get { return hostMemoryMb; }
				set
				{
					WillChangeValue("hostMemoryMb");
					hostMemoryMb = value;
					DidChangeValue("hostMemoryMb");
				}
			}

			[Export("id")]
			public string Id
			{
				get { return id; }
				set
				{
					WillChangeValue("id");
					id = value;
					DidChangeValue("id");
				}
			}

			[Export("name")]
			public string Name
			{
				get { return name; }
				set
				{
					WillChangeValue("name");
					name = value;
					DidChangeValue("name");
				}
			}

			[Export("note")]
			public string Note
			{
				get { return note; }
				set
				{
					WillChangeValue("note");
					note = value;
					DidChangeValue("note");
				}
			}

			[Export("path")]
			public string Path
			{
				get { return path; }
				set
				{
					WillChangeValue("path");
					path = value;
					DidChangeValue("path");
				}
			}

			[Export("powerImage")]
			public NSImage PowerImage
			{
				get { return powerImage; }
				set
				{
					WillChangeValue("powerImage");
					powerImage = value;
					DidChangeValue("powerImage");
				}
			}

			[Export("status")]
			public string Status
			{
				get { return status; }
				set
				{
					WillChangeValue("status");
					status = value;
					DidChangeValue("status");
				}
			}
		}
	}
}
