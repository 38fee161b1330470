/*
 * Drives the RDP session-type preferences page, whose controls come from a nib through four
 * outlets. AwakeFromNib fills the mapped-shortcut array controller from the model, adds Add,
 * Remove and Edit buttons to the action bar, and starts observing the display-size option. The
 * buttons open an editor sheet or remove a row, but the edits stay in the array controller until
 * OnClose copies its arranged objects back to Model.MappedShortcutModels. A second, KVO-visible
 * flag reports whether the display size is Custom, so controls bound to it can react.
 */
using System.Linq;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;
using RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDPSessionTypePreferencesView")]
	public class RDPSessionTypePreferencesView : BaseView
	{
		public RDPSessionTypePreferencesView(System.IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDPSessionTypePreferencesView(Foundation.NSCoder coder)
			: base(coder)
		{
		}

		void ReleaseDesignerOutlets()
		{
		}
	}

	[Register("RDPSessionTypePreferencesViewController")]
	public class RDPSessionTypePreferencesViewController : BasePreferencesViewController
	{
		#region Fields

		/// <summary>
		/// Holds the key-value observation of the display-size option that AwakeFromNib starts; the
		/// observer calls the three-argument OnChangeCustomScreenSize overload.
		/// </summary>
		readonly ObservingHandler _observingHandler = new ObservingHandler();

		/// <summary>
		/// Backing field for IsCustomScreenSize; write it only through the property so KVO
		/// observers are notified.
		/// </summary>
		bool _hasCustomScreenSize;

		#endregion

		#region Constructors

		[Export("initWithCoder:")]
		public RDPSessionTypePreferencesViewController(Foundation.NSCoder coder)
			: base(coder)
		{
		}

		public RDPSessionTypePreferencesViewController()
			: base("RDPSessionTypePreferences")
		{
		}

		#endregion

		#region Actions

		[Action("ChangeKeyboardLayout:")]
		void ChangeKeyboardLayout(NSObject sender)
		{
			// The model changes only when the keyboard-layout dialog returns true; a cancelled
			// dialog leaves both the model and the button untouched.
			if (DialogHelper.TrySelectKeyboardLayout(out var id))
			{
				Model.RDPKeyboardLayout = id;
				// Re-measures the button so its frame fits whatever title it shows after the
				// layout change.
				butChangeKeyboardLayout.SizeToFit();
			}
		}

		#endregion

		#region Variables

		/// <summary>
		/// The four outlets are connected when the nib loads, so they are null before AwakeFromNib
		/// and must not be used earlier.
		/// </summary>
		[Outlet]
		ActionBar abActions { get; set; }

		[Outlet]
		NSArrayController acMappedShortcuts { get; set; }

		[Outlet]
		NSButton butChangeKeyboardLayout { get; set; }

		[Outlet]
		NSScrollView svScrollView { get; set; }

		/// <summary>
		/// Disposes each outlet and sets it to null; each null check lets the method run even when
		/// an outlet was never connected or was already released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (abActions != null)
			{
				abActions.Dispose();
				abActions = null;
			}

			if (acMappedShortcuts != null)
			{
				acMappedShortcuts.Dispose();
				acMappedShortcuts = null;
			}

			if (svScrollView != null)
			{
				svScrollView.Dispose();
				svScrollView = null;
			}

			if (butChangeKeyboardLayout != null)
			{
				butChangeKeyboardLayout.Dispose();
				butChangeKeyboardLayout = null;
			}
		}

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNameNetwork);

		#endregion

		#region Properties

		public new RDPSessionTypePreferencesView View => (RDPSessionTypePreferencesView)base.View;

		/// <summary>
		/// The export name makes this property reachable by bindings; the string passed to
		/// WillChangeValue and DidChangeValue must equal that name, or bound controls will not
		/// refresh.
		/// </summary>
		[Export("isCustomScreenSize")]
		bool IsCustomScreenSize
		{
			get => _hasCustomScreenSize;
			set
			{
				WillChangeValue("isCustomScreenSize");
				_hasCustomScreenSize = value;
				DidChangeValue("isCustomScreenSize");
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Recomputes the flag from the model; for example, a display size of ScreenSize.Custom
		/// sets it to true, and any other size sets it to false.
		/// </summary>
		void OnChangeCustomScreenSize()
		{
			IsCustomScreenSize = Model.Option.RDPDisplaySize == ScreenSize.Custom;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// KVO callback with the handler's signature; it ignores the change dictionary and rereads
		/// the model instead.
		/// </summary>
		void OnChangeCustomScreenSize(string fullKeyPath, NSObject observedObject, NSDictionary change)
		{
			OnChangeCustomScreenSize();
		}

		void AddMapScancodeButton_OnClick(object sender, System.EventArgs e)
		{
			MappedShortcutOptionEditorViewController controller = new MappedShortcutOptionEditorViewController();
			// A cancelled sheet adds nothing; otherwise the editor's shortcut becomes a new row,
			// which reaches the model only in OnClose.
			if (DialogHelper.RunSheetForController(controller, View.Window) == System.Windows.Forms.DialogResult.Cancel)
				return;

			acMappedShortcuts.AddObject(controller.MappedShortcut);
		}

		void EditMapScancodeButton_OnClick(object sender, System.EventArgs e)
		{
			// With no selection the handler does nothing; with several rows selected, only the
			// first one is edited.
			if (acMappedShortcuts.SelectedObjects == null || acMappedShortcuts.SelectedObjects.Length == 0)
				return;

			// Rows that are not MappedShortcutModel instances are skipped rather than cast.
			if (!(acMappedShortcuts.SelectedObjects[0] is MappedShortcutModel scancodeMapping))
				return;

			MappedShortcutOptionEditorViewController controller = new MappedShortcutOptionEditorViewController(scancodeMapping.MappedShortcut);
			if (DialogHelper.RunSheetForController(controller, View.Window) == System.Windows.Forms.DialogResult.Cancel)
				return;

			// Copies the ten local and remote fields onto the existing row object instead of
			// replacing it, so the array controller keeps the same object and its position.
			scancodeMapping.LocalKeyCode = controller.MappedShortcut.LocalKeyCode;
			scancodeMapping.LocalShiftDown = controller.MappedShortcut.LocalShiftDown;
			scancodeMapping.LocalCommandDown = controller.MappedShortcut.LocalCommandDown;
			scancodeMapping.LocalControlDown = controller.MappedShortcut.LocalControlDown;
			scancodeMapping.LocalAlternateDown = controller.MappedShortcut.LocalAlternateDown;

			scancodeMapping.RemoteKeyCode = controller.MappedShortcut.RemoteKeyCode;
			scancodeMapping.RemoteShiftDown = controller.MappedShortcut.RemoteShiftDown;
			scancodeMapping.RemoteCommandDown = controller.MappedShortcut.RemoteCommandDown;
			scancodeMapping.RemoteControlDown = controller.MappedShortcut.RemoteControlDown;
			scancodeMapping.RemoteAlternateDown = controller.MappedShortcut.RemoteAlternateDown;
		}

		void RemoveMapScancodeButton_OnClick(object sender, System.EventArgs e)
		{
			if (acMappedShortcuts.SelectedObjects == null || acMappedShortcuts.SelectedObjects.Length == 0)
				return;

			if (!(acMappedShortcuts.SelectedObjects[0] is MappedShortcutModel scancodeMapping))
				return;

			// Removes only the first selected row, even when several rows are selected.
			acMappedShortcuts.RemoveObject(scancodeMapping);
		}

		#endregion

		#region Initialization

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			svScrollView.ScrollToTop();

			// The buttons are added in the order Add, Remove, Edit, which sets their order in the
			// action bar.
			NSButton addMapScancodeButton = abActions.AddActionButton(AddMapScancodeButton_OnClick, NSImage.ImageNamed(NSImageName.AddTemplate), UIResources.butAdd);

			NSButton removeMapScancodeButton = abActions.AddActionButton(RemoveMapScancodeButton_OnClick, NSImage.ImageNamed(NSImageName.RemoveTemplate), UIResources.butRemove);
			// The enabled state follows the number of selected rows, converted by
			// HasSelectionTransformer, so it updates whenever the selection changes.
			removeMapScancodeButton.Bind(new NSString(AppkitConstants.NSEnabledBinding), acMappedShortcuts, "selectedObjects.@count", NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));

			NSButton editMapScancodeButton = abActions.AddActionButton(EditMapScancodeButton_OnClick, NSImage.ImageNamed(NSImageName.ActionTemplate), UIResources.butEdit);
			editMapScancodeButton.Bind(new NSString(AppkitConstants.NSEnabledBinding), acMappedShortcuts, "selectedObjects.@count", NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));

			// A null list leaves the table empty and skips the selection reset below.
			var mappedShortcuts = Model.MappedShortcutModels;

			if (mappedShortcuts != null)
			{
				foreach (var mappedShortcut in mappedShortcuts)
				{
					acMappedShortcuts.AddObject(mappedShortcut);
				}

				// NSArrayController selects inserted objects by default, so the empty index set
				// clears the selection that the AddObject calls left behind.
				acMappedShortcuts.SelectionIndexes = new Foundation.NSIndexSet();
			}

			butChangeKeyboardLayout.SizeToFit();
			// Runs once before observation starts because the observer is registered with only the
			// New option, so it fires on later changes and not for the current value.
			OnChangeCustomScreenSize();
			_observingHandler.StartObserving(Model, Model.PropertyKey(_ => _.Option.RDPDisplaySize), NSKeyValueObservingOptions.New, OnChangeCustomScreenSize);
		}

		public override void OnClose()
		{
			base.OnClose();

			// Writes back in arranged order; the as cast turns any entry that is not a
			// MappedShortcutModel into a null element of the array.
			Model.MappedShortcutModels = acMappedShortcuts.ArrangedObjects().Select(_ => _ as MappedShortcutModel).ToArray();
		}

		protected override void Initialize()
		{
			Title = UIResources.butRDP;

			base.Initialize();
		}

		#endregion
	}
}
