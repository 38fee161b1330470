/*
 * Controls the user-interface preferences page and reacts to two kinds of change. AwakeFromNib
 * registers the controller as a KVO observer of Model.Language, and ObserveValue recomputes
 * whether the chosen language differs from the culture the app started with, publishing the result
 * through a KVO-visible property for the page's bindings. Dispose removes the observer only if it
 * was added. OnClose pushes the tab maximum width and bold-selection settings to every tab
 * container, in the main window and in each undocked window.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;
using RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager
{
	[Register("UserInterfaceUserInterfacePreferencesView")]
	public class UserInterfaceUserInterfacePreferencesView : BaseView
	{
		public UserInterfaceUserInterfacePreferencesView(System.IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public UserInterfaceUserInterfacePreferencesView(Foundation.NSCoder coder)
			: base(coder)
		{
		}
	}

	[Register("UserInterfaceUserInterfacePreferencesViewController")]
	public class UserInterfaceUserInterfacePreferencesViewController : BasePreferencesViewController
	{
		#region Fields

		/// <summary>
		/// Backing field for RestartRequiredForLanguage; set it through the property so bound
		/// controls are notified.
		/// </summary>
		bool _hasRestartRequiredForLanguage;
		/// <summary>
		/// Records whether the Language observer was added, so Dispose removes it only once and
		/// only after it was added.
		/// </summary>
		bool _isObservingLanguage;

		#endregion

		#region Constructors
		
		[Export("initWithCoder:")]
		public UserInterfaceUserInterfacePreferencesViewController(Foundation.NSCoder coder)
			: base(coder)
		{
		}

		public UserInterfaceUserInterfacePreferencesViewController()
			: base("UserInterfaceUserInterfacePreferences")
		{
		}

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNameComputer);

		#endregion

		#region Properties

		public new UserInterfaceUserInterfacePreferencesView View => (UserInterfaceUserInterfacePreferencesView)base.View;

		[Export("restartRequiredForLanguage")]
		public bool RestartRequiredForLanguage
		{
			get => _hasRestartRequiredForLanguage;
			set
			{
				// The KVO key is the C# property name, so the Export string and nameof must stay
				// identical for bindings to see the change.
				WillChangeValue(nameof(RestartRequiredForLanguage));
				_hasRestartRequiredForLanguage = value;
				DidChangeValue(nameof(RestartRequiredForLanguage));
			}
		}

		#endregion

		#region Initialiazing

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// The observer is registered with IntPtr.Zero as its context, and the same context is
			// passed to RemoveObserver in Dispose.
			Model.AddObserver(this, Model.PropertyKey(_ => _.Language), NSKeyValueObservingOptions.New, IntPtr.Zero);
			_isObservingLanguage = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _isObservingLanguage)
			{
				Model.RemoveObserver(this, Model.PropertyKey(_ => _.Language), IntPtr.Zero);
				_isObservingLanguage = false;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Override

		public override void ObserveValue(Foundation.NSString keyPath, Foundation.NSObject control, Foundation.NSDictionary change, IntPtr context)
		{
			// Handles only Language changes coming from Model; every other notification goes to
			// the base class.
			if ((keyPath == Model.PropertyKey(_ => _.Language)) && control == Model)
			{
				// Compares culture names; for example, if the app started as en-US and the user
				// picks a language whose culture is fr-FR, the flag becomes true, and picking
				// en-US again resets it to false.
				RestartRequiredForLanguage = LocalizationService.CreateCultureInfo(Model.Language.CultureName).Name != LocalizationService.InitialCultureInfo.Name;
				
				return;
			}

			base.ObserveValue(keyPath, control, change, context);
		}

		public override void OnClose()
		{
			base.OnClose();

			// Applies the tab settings to every tab container in the main window's split view, so
			// open tabs change when the page closes rather than while the user edits.
			IEnumerable<TabContainerViewController> containers = MainWindowController.SharedInstance.SplitableTabContainerViewController.GetAllTabContainers().ForEach(_ =>
			{
				_.TabBarView.ButtonMaxWidth = Model.TabMaxWidth;
				_.TabBarView.HasBoldSelection = Model.BoldSelectedTab;
			});

			IEnumerable<UndockedContainerWindowController> windows = EmbeddedViewManager.UndockedTabContainerWindowControllers.ForEach(_ =>

			{
				// Undocked windows keep their own split containers, so each window's tab
				// containers are updated in the same way as the main window's.
				foreach (TabContainerViewController container in _.SplitableTabContainer.GetAllTabContainers())
				{
					container.TabBarView.ButtonMaxWidth = Model.TabMaxWidth;
					container.TabBarView.HasBoldSelection = Model.BoldSelectedTab;
				}
			});
		}

		protected override void Initialize()
		{
			Title = UIResources.gbUserInterface;

			base.Initialize();
		}

		#endregion
	}
}
