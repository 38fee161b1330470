using System;
using AppKit;
using Core;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("WaitProgressWindowController")]
	public partial class WaitProgressWindowController : NSWindowController, IWaitProgressWindow
	{
		private static readonly object sync = new object();
		private static WaitProgressWindowController current;
		private string message;
		private int progress;

		#region Constructors

		public WaitProgressWindowController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public WaitProgressWindowController(NSCoder coder) : base(coder)
		{
		}

		public WaitProgressWindowController()
			: base(new NSWindow(new CGRect(0, 0, 360, 90), NSWindowStyle.Titled, NSBackingStore.Buffered, false))
		{
		}

		#endregion

		#region Properties

		/// <summary>The wait window shown, or null.</summary>
		public static WaitProgressWindowController Current
		{
			get { lock (sync) { return current; } }
		}

		[Export("message")]
		public string Message
		{
			get { return message; }
			set
			{
				WillChangeValue("message");
				message = value;
				DidChangeValue("message");
			}
		}

		[Export("progress")]
		public int Progress
		{
			get { return progress; }
			set
			{
				WillChangeValue("progress");
				progress = value;
				DidChangeValue("progress");
			}
		}

		public int MaxProgress { get; set; }

		public string Detail { get; set; }

		#endregion

		#region Static

		public static void ShowWaitProgress(string message)
		{
			ShowWaitProgress(message, 0);
		}

		/// <summary>Shows the wait window (after <paramref name="delay"/> ms) until HideWaitProgress.</summary>
		public static void ShowWaitProgress(string message, int delay)
		{
			ThreadManager.Invoke(() =>
			{
				var controller = GetOrCreate();
				controller.Message = message;

				if (delay <= 0)
				{
					controller.ShowWindow(null);
				}
				else
				{
					NSTimer.CreateScheduledTimer(TimeSpan.FromMilliseconds(delay), t =>
					{
						if (Current == controller)
						{
							controller.ShowWindow(null);
						}
					});
				}
			}, false);
		}

		/// <summary>Shows the wait window over <paramref name="window"/> while <paramref name="action"/> runs.</summary>
		public static void ShowWaitProgress(string message, Action action, NSWindow window)
		{
			ShowWaitProgress(message, 0, w => action?.Invoke(), window);
		}

		/// <summary>Shows the wait window (with a bar up to <paramref name="maxProgress"/>) while <paramref name="action"/> runs; the action gets the window to report its progress.</summary>
		public static void ShowWaitProgress(string message, int maxProgress, Action<IWaitProgressWindow> action, NSWindow window)
		{
			var controller = GetOrCreate();
			controller.Message = message;
			controller.MaxProgress = maxProgress;
			controller.Progress = 0;
			controller.ShowWindow(window);

			try
			{
				action?.Invoke(controller);
			}
			finally
			{
				HideWaitProgress();
			}
		}

		/// <summary>Updates the message and the progress (0 to 100) of the wait window shown.</summary>
		public static void UpdateWaitProgress(string message, int progress, string detail)
		{
			var controller = Current;
			if (controller == null)
			{
				return;
			}

			controller.Message = message;
			controller.Progress = progress;
			controller.Detail = detail;
		}

		public static void HideWaitProgress()
		{
			WaitProgressWindowController controller;
			lock (sync)
			{
				controller = current;
				current = null;
			}

			if (controller != null)
			{
				ThreadManager.Invoke(() => controller.Close(), false);
			}
		}

		private static WaitProgressWindowController GetOrCreate()
		{
			lock (sync)
			{
				if (current == null)
				{
					current = new WaitProgressWindowController();
				}

				return current;
			}
		}

		#endregion
	}
}
