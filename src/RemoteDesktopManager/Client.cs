/*
 * Starts a macOS Cocoa app and supplies its client identity, descriptor and service setup through
 * a BaseMacClient subclass. Main applies name=value arguments as environment variables, installs a
 * crash handler, optionally turns on a static AutoMapper setting by reflection, initialises
 * AppKit, then passes the filtered arguments to the app delegate and to Startup. Unhandled
 * exceptions go through HandleException on the main thread, which ends the app.
 */
namespace RemoteDesktopManager
{
	#region Usings

	using System.Reflection;
	using System;
	using System.Linq;
	using AppKit;
	using Foundation;
	using Daldevel.RemoteDesktopManager;
	using static Daldevel.RemoteDesktopManager.Kernel;
	using System.Web.Util;
	using System.Runtime.InteropServices;

	#endregion

	public class Client : global::Client.BaseMacClient
	{
		private RemoteDesktopManagerDescriptor appDescriptor = new RemoteDesktopManagerDescriptor();

		public Client()
		{
		}

		public static NSImage Placeholder
		{
			get
			{
				return NSImage.ImageNamed("LogoSmall_FREE");
			}
		}

		public override ApplicationDescriptor ApplicationDescriptor
		{
			get
			{
				return appDescriptor;
			}
		}

		public override string ClientID
		{
			get
			{
				return "RDM4MFREE";
			}
		}

		[DllImport("libc")]
		public static extern IntPtr getenv(string name);

		[DllImport("libc")]
		public static extern int setenv(string name, string value, int overwrite);

		/// <summary>
		/// Takes at most one queued event without waiting, since the deadline is DistantPast; with
		/// modal true, an event for a window other than the key window is still dequeued but not
		/// dispatched.
		/// </summary>
		public static void DoEvents(bool modal)
		{
			using (var pool = new NSAutoreleasePool())
			{
				var ev = NSApplication.SharedApplication.NextEvent(NSEventMask.Any, NSDate.DistantPast, global::Client.FoundationConstants.NSDefaultRunLoopMode, true);

				if (ev != null)
				{
					switch (ev.Type)
					{
						default:
							if (!modal || ev.Window == NSApplication.SharedApplication.KeyWindow)
							{
								NSApplication.SharedApplication.SendEvent(ev);
								NSApplication.SharedApplication.UpdateWindows();
							}

							break;
					}
				}
			}
		}

		/// <summary>
		/// Runs the three initializers before the base registration, and sets the free-edition flag
		/// only after base has run.
		/// </summary>
		protected override void OnRegisterServices()
		{
			Daldevel.RemoteDesktopManager.Services.ServiceInitializer.Initialize();
			global::Client.ServiceInitializer.Initialize();

			Daldevel.RemoteDesktopManager.ServiceInitializer.Initialize();

			base.OnRegisterServices();
			RegistrationService.IsFreeEdition = true;
		}

		static string[] FilterEnvironmentVariables(string[] args)
		{
			return args.Where(a => !a.StartsWith("-psn_0_")).ToArray();
		}

		#region Entry Point
		static void Main(string[] args)
		{
			// An argument that splits into exactly two parts becomes an environment variable,
			// replacing any existing value: "A=b" sets A to b, while "A=b=c" splits into three
			// parts and is skipped.
			foreach (string line in args)
			{
				 var parts = line.Split('=');
				 if (parts.Count() == 2)
				 {
						 setenv(parts[0], parts[1], 1);
				 }
			}

			HttpEncoder.Current = HttpEncoder.Default;

			AppDomain.CurrentDomain.UnhandledException += (object sender, UnhandledExceptionEventArgs e) =>
			{
				HandleException((Exception)e.ExceptionObject);
			};

			// Any failure to load the assembly or call the setter is swallowed, so startup goes on
			// without it.
			try
			{

				Assembly asm = Assembly.Load("AutoMapper");
				if (asm != null)
				{
					Type type = asm.GetType("AutoMapper.Mapper");
					if (type != null)
					{
						var method = type.GetMethod("set_ForceStaticMapping", BindingFlags.Static | BindingFlags.Public);
						if (method != null)
						{
							method.Invoke(null, new object[] { true });
						}
					}
				}
			}
			catch
			{ }

			NSApplication.Init();

			// Fixes a OS X issue with some external monitor when dragging a tab outside the window.
			new DocumentController();

			// Only arguments with the prefix are dropped; name=value arguments stay in the list.
			args = FilterEnvironmentVariables(args);

			NSApplication.SharedApplication.Delegate = new AppDelegate()
			{
				Arguments = args,
			};


			Startup<Client>(args);
        }

		#endregion

		#region Exception Handling

		static void HandleException(Exception ex)
		{
			new NSObject().InvokeOnMainThread(() =>
			{
				try
				{
					// The error window appears only when logging returns false; the finally block
					// terminates the app either way.
					if (!LogService.LogError(ex))
					{
						using (var uiManager = new ErrorWindowController(ex))
						{
							var result = NSApplication.SharedApplication.RunModalForWindow(uiManager.Window);
						}
					}
				}
				finally
				{
					NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
				}
			});
		}
		#endregion
	}
}
