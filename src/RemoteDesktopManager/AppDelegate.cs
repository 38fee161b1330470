/*
 * Serves as the macOS application delegate: it builds the main menu, runs the startup sequence and
 * wires Apple Event, update-feed and notification handlers. WillFinishLaunching runs first and
 * configures a 500 ms polling timer, the updater feed and the URL and notification handlers.
 * DidFinishLaunching then runs two initialization phases around argument handling and the
 * single-instance check, shows the main window and starts the timer. The timer waits for the
 * connection layer to be ready, then refreshes connections and processes auto-open once; incoming
 * URL events restart it. The isReady flag stops the app from quitting on a closed window before
 * startup completes.
 */
using System;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Sparkle;
using System.Globalization;
using System.Timers;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace RemoteDesktopManager
{
    [Register ("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
		private const string DirectObjectKeyword = "----";
		/// <summary>
		/// Four-character Apple Event keyword packed into a 32-bit code, first character in the
		/// high byte; used to read the direct-object parameter of URL events.
		/// </summary>
		readonly UInt32 keyDirectObject;
		/// <summary>
		/// Polls until the connection layer is ready and then stops itself; configured in
		/// WillFinishLaunching, started in DidFinishLaunching and after each handled URL event.
		/// </summary>
		Timer timer = new Timer();
		public AppDelegate() {
			// Each '-' is 0x2D, so the shifts and ORs give 0x2D2D2D2D.
			keyDirectObject = (uint)(DirectObjectKeyword[0] << 24 | DirectObjectKeyword[1] << 16 | DirectObjectKeyword[2] << 8 | DirectObjectKeyword[3]);
		}

        /// <summary>
        /// Stays false until DidFinishLaunching completes, so closing windows during startup never
        /// terminates the app.
        /// </summary>
        bool isReady = false;
        public string[] Arguments { get; set; }

        public override bool ApplicationShouldHandleReopen (NSApplication sender, bool hasVisibleWindows)
        {
            // While locked, a Dock click or reopen request goes to the unlock flow instead of
            // showing the main window.
            if (LockService.IsLocked)
            {
                App.UnlockApplication();
                return true;
            }

            if (OptionManager.Options.MainWindowCloseButtonBehavior == MainWindowCloseButtonBehavior.Hide)
            {
                if(ApplicationManager.MainForm is NSWindowController main)
                { 
                    // With the Hide behaviour the close button only hides the main window, so
                    // reopen brings it back to the front.
                    if (main.Window != null && !main.Window.IsVisible)
                         main.Window.OrderFront(this);                   
                }               
            }          

            // return true if the Application should handle the reopening (e.g. create new window) itself or false to let the system do this.
            return true;
        }

        public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender)
        {
			if (isReady)
			{
				// Only the Close behaviour quits on last window closed; with Hide the app keeps
				// running.
				return OptionManager.Options.MainWindowCloseButtonBehavior == MainWindowCloseButtonBehavior.Close;
			}
			return false;            
        }
        public override void DidFinishLaunching (NSNotification notification)
        {

            // Builds the menu before initialization so the crash reporter, analytics and SVG
            // converter are set up before any service starts.
            MenuDock();

            // Routes the quit Apple Event to HandleQuitEvent, so quitting goes through the
            // application's own exit path.
            NSAppleEventManager.SharedAppleEventManager.SetEventHandler(this, new ObjCRuntime.Selector("handleQuitEvent:withReplyEvent:"), AEEventClass.AppleEvent, AEEventID.Quit);

            var result = ApplicationService.InitializePhaseOne(Arguments);
            if (result != null)
            {
                Daldevel.RemoteDesktopManager.Services.Application.Shutdown();
            }

            if (ConsoleManager.ProcessArguments(Arguments) != null)
            {	
                //Dont check instance manager
                Daldevel.RemoteDesktopManager.Services.Application.Shutdown();
            }
        
            // A restart launch skips the single-instance check; otherwise, if another instance is
            // already running, control is handed to it and this one shuts down.
            if (!ConsoleManager.RestartSwitchFound && !InstanceManager.CheckInstance(true))
            {
                var resultOpenOtherInstance = ApplicationService.OpenOtherInstance(null);
                Daldevel.RemoteDesktopManager.Services.Application.Shutdown();
            }

            ApplicationService.InitializePhaseTwo(Arguments);

			if (ApplicationManager.MainForm != null)
				ApplicationManager.MainForm.ResetFirstLoadedConnections();

			// Set only after phase two and the connection reset, so other code can tell that
			// startup has fully run.
			ApplicationManager.AllPhasesInitialized = true;

            if (!(ApplicationManager.MainForm is null))
            {
                var form = ((ApplicationManager.MainForm as IFormMac).ToForm() as NSWindowController).Window;
                form.MakeKeyAndOrderFront(this);
                ApplicationManager.MainForm.FinalizeLoading();
            
				switch (OptionManager.Options.StartupFormState)
				{
					case StartupFormState.Maximized:
						// Maximized means the main screen's visible frame, which excludes the menu
						// bar and Dock.
						form.SetFrame(NSScreen.MainScreen.VisibleFrame, true, true);
						break;
					case StartupFormState.FullScreen:
						form.ToggleFullScreen(this);
						break;
				}
			}


            // The Elapsed handler was attached and the interval set in WillFinishLaunching, which
            // AppKit calls before this method.
            if (!timer.Enabled)
            {
                timer.Start();
            }

            isReady = true;

            // A locked state found after startup locks the UI first and then starts the unlock
            // flow.
            if (LockService.IsLocked)
            {
                UIService.LockUI();
                App.UnlockApplication();
            }
        }
        
		public override void WillFinishLaunching(NSNotification notification)
		{

			// The initial port is taken from whichever of the two product port options applies to
			// this build.
			ApplicationManager.InitialHttpBrowserLinkerPort = ApplicationManager.IsRemoteDesktopManager ? OptionManager.Options.HttpBrowserLinkerRDMPort : OptionManager.Options.HttpBrowserLinkerPVMPort;
			ApplicationManager.InitialSupportsAutomaticGraphicsSwitching = OptionManager.Options.SupportsAutomaticGraphicsSwitching;

			// The beta feed is chosen when any one of the three beta conditions holds.
			bool isBeta = OptionService.CheckForUpdateIncludeBeta || Kernel.RegistrationService.IsBeta || OptionService.CheckForUpdateType == AutoUpdateType.SearchForBetaOnly;
            SUUpdater.SharedUpdater.FeedURL = new NSUrl(isBeta ? ApplicationManager.Descriptor.UpdateFeedBetaUrl : ApplicationManager.Descriptor.UpdateFeedUrl);

			// Registering as delegate is what makes the updater call DidFinishLoadingAppcast.
			SUUpdater.SharedUpdater.SetDelegate(this);

			if (NSRunningApplication.GetRunningApplications(NSBundle.MainBundle.BundleIdentifier).Length > 1)
			{
				// An additional running instance becomes an accessory app, with no Dock icon or
				// menu bar of its own.
				NSApplication.SharedApplication.ActivationPolicy = NSApplicationActivationPolicy.Accessory;
			}

			NSAppleEventManager.SharedAppleEventManager.SetEventHandler(this, new ObjCRuntime.Selector("handleURLEvent:withReplyEvent:"),
					AEEventClass.Internet, AEEventID.GetUrl);

			var ncenter = NSUserNotificationCenter.DefaultUserNotificationCenter;
			// Returning true shows notifications even while this app is frontmost.
			ncenter.ShouldPresentNotification += delegate { return true; };
			NSUserNotificationCenter.DefaultUserNotificationCenter.DidActivateNotification += delegate(object sender, UNCDidActivateNotificationEventArgs e) {
				if (e != null && e.Notification != null && e.Notification.UserInfo != null && e.Notification.UserInfo.ContainsKey(new NSString("ntf_act")))
				{
					// The "ntf_act" entry carries the action as an NSNumber, which is cast to
					// NotificationAction; any other value type is ignored.
					var action = e.Notification.UserInfo.ValueForKey(new NSString("ntf_act")) as NSNumber;
					if (action is NSNumber)
						TrayNotifierService.ExecuteNotificationAction((NotificationAction)action.Int32Value);
				}
			};

			// Elapsed fires on a thread-pool thread, so the refresh and auto-open work is passed
			// to ThreadManager.Invoke after the timer stops itself, which keeps it to one run per
			// start.
			timer.Elapsed += delegate {
				if (ConnectionManager.IsReadyOrOffline)
				{
					timer.Stop();
					ThreadManager.Invoke(() =>
					{
						ActionService.RefreshConnections(false, false, false, false, true);
						AutoOpenManager.Process();
					}, false);
				}
			};
			timer.Interval = 500;
			timer.Enabled = false;
		}

        [Export ("updater:didFinishLoadingAppcast:")]
        void DidFinishLoadingAppcast(SUUpdater updater, SUAppcast appcast) {
            const string downloadUrlFormat = "https://cdn.vendor.example/downloads/{0}_{1}.dmg";
            foreach (SUAppcastItem item in appcast.Items) {
                // Fills in a download URL only for appcast items that have none, from the
                // application name and the item's version string.
                if (item.FileURL == null || string.IsNullOrEmpty(item.FileURL.ToString())) {
                    // For example "My App®" becomes "My_App".
                    var applicationName = ApplicationManager.ApplicationName.Replace(" ", "_").Replace("®", string.Empty);
                    item.FileURL = new NSUrl(string.Format(downloadUrlFormat, applicationName, item.VersionString));
                }
            }
        }

        [Export("handleURLEvent:withReplyEvent:")]
        void HandleURLEvent(NSAppleEventDescriptor evt, NSAppleEventDescriptor replyEvent)
        {
            // The direct-object parameter holds the URL string that was opened.
            string url = evt.DescriptorForKeyword(keyDirectObject).StringValue;
            // Only this scheme is accepted, compared case-insensitively; the URL is then handled
            // like a command-line argument.
            if (url.StartsWith("remotedesktopmanager:", true, CultureInfo.InvariantCulture))
            {
                ConsoleManager.ProcessArguments(new string[] { url });                

                // Restarts polling so the refresh and auto-open run again once connections are
                // ready.
                if (!timer.Enabled)
                {
                    timer.Start();
                }
            }
        }

        [Export("handleQuitEvent:withReplyEvent:")]
        void HandleQuitEvent(NSAppleEventDescriptor evt, NSAppleEventDescriptor replyEvent)
        {

            ActionManager.ExitApplication(true);   
        }

        [Export("collect")]
        private void Collect()
        {    
            // Exported under the "collect" selector so Objective-C code can trigger a full
            // collection of all generations.
            GC.Collect(GC.MaxGeneration);
        }



        public override void WillTerminate(NSNotification notification)
        {
            // Exceptions from saving or disposal are only logged, so termination continues either
            // way.
            try
            {
                if (OptionManager.Options.ClearQuickConnectOnExit)
                {
                    OptionManager.Options.QuickConnect.Clear();
                }

                OptionManager.SaveAllOptions();            

                HttpBrowserLinkerManager.Stop();
                ApplicationManager.Dispose();       
            }
            catch (Exception ex)
            {
                LogService.LogDebug(ex);
            }
            finally
            {
                // Runs on both success and failure, so the crash reporter is off before the
                // process exits.
                global::Client.NativeCrashReporter.Disable();
            }
        }

        void MenuDock()
        {
            ImageResources.SvgConverterService = new ImageManager.SvgConverterService();

            NSMenu menu = new NSMenu("MainMenu");
            NSMenuItem appMenuItem = menu.AddItem(UIResources.mnuApplication, null, string.Empty);
            NSMenu appMenu = new NSMenu(UIResources.mnuApplication);
            menu.SetSubmenu(appMenu, appMenuItem);

            NSMenuItem editMenuItem = menu.AddItem(UIResources.mnuEdit, null, string.Empty);
            NSMenu editMenu = new NSMenu(UIResources.mnuEdit);
            // Items with a selector and no target go through the responder chain, so the focused
            // view handles undo, copy, paste and the rest.
            NSMenuItem undoItem = editMenu.AddItem(UIResources.mnuUndo, new ObjCRuntime.Selector("undo:"), "z");            
            NSMenuItem redoItem = editMenu.AddItem(UIResources.mnuRedo, new ObjCRuntime.Selector("redo:"), "y");

            editMenu.AddItem(NSMenuItem.SeparatorItem);
            NSMenuItem cutItem = editMenu.AddItem(UIResources.mnuCut, new ObjCRuntime.Selector("cut:"), "x");
            NSMenuItem copyItem = editMenu.AddItem(UIResources.mnuCopy, new ObjCRuntime.Selector("copy:"), "c");
            NSMenuItem pasteItem = editMenu.AddItem(UIResources.mnuPaste, new ObjCRuntime.Selector("paste:"), "v");            
            NSMenuItem moveItem = editMenu.AddItem(UIResources.mnuMove, new ObjCRuntime.Selector("pasteAsPlainText:"), "v");
            moveItem.KeyEquivalentModifierMask = NSEventModifierMask.AlternateKeyMask | NSEventModifierMask.CommandKeyMask;
            // As an alternate with the same "v" key plus Option, this item takes the Paste item's
            // place while Option is held.
            moveItem.Alternate = true;
            // An uppercase key equivalent implies Shift, so this item's shortcut is
            // Shift+Option+Command+V.
            editMenu.AddItem(UIResources.mnuPasteAndMatchStyle, new ObjCRuntime.Selector("pasteAsPlainText:"), "V").KeyEquivalentModifierMask = NSEventModifierMask.AlternateKeyMask | NSEventModifierMask.CommandKeyMask;
            NSMenuItem deleteItem = editMenu.AddItem(UIResources.butDelete, new ObjCRuntime.Selector("delete:"), string.Empty);
            NSMenuItem selectAllItem = editMenu.AddItem(UIResources.mnuSelectAllWithoutAmpersand, new ObjCRuntime.Selector("selectAll:"), "a");

            menu.SetSubmenu(editMenu, editMenuItem);

            NSApplication.SharedApplication.MainMenu = menu;

            global::Client.NativeCrashReporter.Enable();
            AnalyticsManager.Initialize();
        }

    }


}
#pragma warning restore 618
