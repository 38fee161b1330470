/*
 * Shows a remote desktop frame buffer in an AppKit view and passes keyboard, mouse and focus
 * events to a SandboxedFreeRDPViewHandler. It also reads length-prefixed UTF-16 strings from an
 * embedded resource and runs an NSConnection-based IPC host. The view rebuilds its bitmap in
 * PrepareImage from the handler's buffer, then copies it to the screen in DrawRect. IpcServiceHost
 * publishes an IpcService, starts an executable with the proxy name and this process's id as
 * arguments, and blocks until the service raises ClientConnected or five seconds pass.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Client;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
	internal class ArmSandboxedFreeRDPView : NSView, ISandboxedFreeRDPView, INSView
	{
		private readonly SandboxedFreeRDPViewHandler handler;

		private readonly NSObject notificationObserver;

		/// <summary>
		/// Wraps the handler's frame buffer memory. It is null until a buffer exists, and
		/// PrepareImage drops and rebuilds it when the handler asks for a redraw.
		/// </summary>
		private CGBitmapContext bitmapContext;

		public ArmSandboxedFreeRDPView(SandboxedFreeRDPSession session)
		{
			handler = new SandboxedFreeRDPViewHandler(this, session);
			// The observer token is kept so Dispose can remove it. Each notification releases
			// every key the handler holds down.
			notificationObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString(StringTable.Get(848)), OnReleaseInputNotification);
		}

		public event IpcExceptionHandler OnIpcException
		{
			add
			{
				handler.IpcException += value;
			}
			remove
			{
				handler.IpcException -= value;
			}
		}

		public void SmartResize()
		{
			handler.SmartResize();
		}

		public override bool AcceptsFirstResponder()
		{
			return true;
		}

		public override bool ResignFirstResponder()
		{
			// Key-up events go to whichever view takes focus next, so held keys are released here
			// before focus leaves.
			handler.ReleaseAllKeys();
			return base.ResignFirstResponder();
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			CGContext context = AppKit.NSGraphicsContext.CurrentContext.GetCGContext();
			// The whole desktop image is scaled into Bounds. The clip limits drawing to dirtyRect,
			// and SaveState/RestoreState stop that clip from affecting later drawing.
			if (bitmapContext != null)
			{
				context.SaveState();
				context.ClipToRect(dirtyRect);
				using (CGImage image = bitmapContext.ToImage())
				{
					context.DrawImage(new CGRect(0f, 0f, base.Bounds.Width, base.Bounds.Height), image);
				}
				context.RestoreState();
			}
			else
			{
				// With no bitmap yet, only the background colour is painted.
				ColorConstants.DefaultBackground.SetFill();
				context.FillRect(dirtyRect);
			}
		}

		public override void FlagsChanged(AppKit.NSEvent theEvent)
		{
			handler.FlagsChanged(theEvent);
		}

		public override void KeyDown(AppKit.NSEvent theEvent)
		{
			handler.KeyDown(theEvent);
		}

		public override void KeyUp(AppKit.NSEvent theEvent)
		{
			handler.KeyUp(theEvent);
		}

		public override void MouseDown(AppKit.NSEvent theEvent)
		{
			handler.MouseDown(theEvent);
		}

		public override void MouseDragged(AppKit.NSEvent theEvent)
		{
			handler.MouseDragged(theEvent);
		}

		public override void MouseMoved(AppKit.NSEvent theEvent)
		{
			handler.MouseMoved(theEvent);
		}

		public override void MouseUp(AppKit.NSEvent theEvent)
		{
			handler.MouseUp(theEvent);
		}

		public override void OtherMouseDown(AppKit.NSEvent theEvent)
		{
			handler.OtherMouseDown(theEvent);
		}

		public override void OtherMouseDragged(AppKit.NSEvent theEvent)
		{
			handler.OtherMouseDragged(theEvent);
		}

		public override void OtherMouseUp(AppKit.NSEvent theEvent)
		{
			handler.OtherMouseUp(theEvent);
		}

		public override bool PerformKeyEquivalent(AppKit.NSEvent theEvent)
		{
			// When the override option is on, filtered shortcuts get normal AppKit handling.
			// Otherwise a focused view sends key equivalents to the handler as key presses and
			// marks them handled. Returning false lets AppKit keep looking for a handler.
			if (OptionManager.Options.TabNavigationShortcutRemoteOverride && ShortcutManager.IsFilteredEvent(theEvent))
			{
				return base.PerformKeyEquivalent(theEvent);
			}
			if (this.IsFirstResponder())
			{
				handler.KeyDown(theEvent);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Must run before DrawRect so that drawing uses a context that matches the handler's
		/// current buffer and desktop size.
		/// </summary>
		public void PrepareImage(CGRect dirtyRect)
		{
			if (handler.DoRedraw && bitmapContext != null)
			{
				bitmapContext.Dispose();
				bitmapContext = null;
			}
			if (handler.FrameBuffer != IntPtr.Zero && bitmapContext == null)
			{
				CreateBitmapContext();
			}
		}

		[Export("resetCursorRects")]
		public override void ResetCursorRects()
		{
			handler.ResetCursorRects();
		}

		public override void RightMouseDown(AppKit.NSEvent theEvent)
		{
			handler.RightMouseDown(theEvent);
		}

		public override void RightMouseDragged(AppKit.NSEvent theEvent)
		{
			handler.RightMouseDragged(theEvent);
		}

		public override void RightMouseUp(AppKit.NSEvent theEvent)
		{
			handler.RightMouseUp(theEvent);
		}

		public override void ScrollWheel(AppKit.NSEvent theEvent)
		{
			handler.ScrollWheel(theEvent);
		}

		public override void ViewDidEndLiveResize()
		{
			// Resizes once when a live resize ends rather than on every intermediate frame.
			SmartResize();
		}

		protected override void Dispose(bool disposing)
		{
			// The observer is removed on both the disposing and the finalizer path.
			NSNotificationCenter.DefaultCenter.RemoveObserver(notificationObserver);
			if (disposing)
			{
				if (handler != null)
				{
					handler.Dispose();
				}
				if (bitmapContext != null)
				{
					bitmapContext.Dispose();
					bitmapContext = null;
				}
			}
			base.Dispose(disposing);
		}

		private void CreateBitmapContext()
		{
			using (CGColorSpace colorSpace = CGColorSpace.CreateDeviceRGB())
			{
				// Uses the frame buffer directly: 8 bits per component and 4 bytes per pixel, so a
				// 1920-pixel-wide desktop has 7680 bytes per row. Little-endian 32-bit with
				// NoneSkipFirst means each pixel sits in memory as blue, green, red, unused. The
				// buffer must hold at least DesktopWidth × DesktopHeight × 4 bytes.
				bitmapContext = new CGBitmapContext(handler.FrameBuffer, handler.DesktopWidth, handler.DesktopHeight, 8, handler.DesktopWidth * 4, colorSpace, CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.NoneSkipFirst);
			}
		}

		private void OnReleaseInputNotification(NSNotification notification)
		{
			handler.ReleaseAllKeys();
		}
	}

	internal class StringTable
	{
		internal static readonly byte[] Data;

		static StringTable()
		{
			// Runs once per process, so the resource is read a single time and every Get shares
			// Data.
			if (Data == null)
			{
				byte[] nameBytes = Convert.FromBase64String("UmVtb3RlRGVza3RvcE1hbmFnZXIuRnJlZSQ=");
				string resourceName = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
				System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
				Data = EmbeddedResourceReader.ReadBytes(97L, stream);
			}
		}

		public StringTable()
		{
		}

		/// <summary>
		/// The byte at offset encodes the length. A clear top bit means that one byte is the length
		/// (0x0A gives 10). Bits 10 mean a 14-bit length across two bytes (0x81 0x02 gives 258).
		/// Bits 11 mean a 30-bit length across four bytes. The length counts bytes of UTF-16 text,
		/// so 10 bytes decode to 5 characters.
		/// </summary>
		internal static string Get(int offset)
		{
			int length;
			if ((Data[offset] & 0x80) == 0)
			{
				length = Data[offset];
				offset++;
			}
			else if ((Data[offset] & 0x40) == 0)
			{
				length = ((Data[offset] & ~0x80) << 8) | Data[offset + 1];
				offset += 2;
			}
			else
			{
				length = ((Data[offset] & ~0xC0) << 24) | (Data[offset + 1] << 16) | (Data[offset + 2] << 8) | Data[offset + 3];
				offset += 4;
			}
			// A zero length returns the empty string without decoding anything.
			if (length < 1)
			{
				return string.Empty;
			}
			// Interning makes repeated lookups of the same entry return one shared instance.
			return string.Intern(Encoding.Unicode.GetString(Data, offset, length));
		}
	}

	internal abstract class IpcServiceHost : NSObject
	{
		internal delegate void ConnectedChangedHandler(object sender, EventArgs e);

		private bool isConnected;

		private bool isStopped;

		private ManagedTask task;

		private NSConnection connection;

		private readonly System.TimeSpan startTimeout = System.TimeSpan.FromSeconds(5.0);

		/// <summary>
		/// Auto-reset. OnClientConnected sets it, and Start waits on it.
		/// </summary>
		private readonly EventWaitHandle connectedEvent = new EventWaitHandle(initialState: false, EventResetMode.AutoReset);

		protected abstract string ExecutablePath { get; }

		protected abstract IpcService Service { get; }

		internal event ConnectedChangedHandler ConnectedChanged;

		/// <summary>
		/// ConnectedChanged is raised only when the value actually changes.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return isConnected;
			}
			set
			{
				if (isConnected != value)
				{
					isConnected = value;
					ConnectedChanged?.Invoke(this, System.EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// ClientConnected is subscribed and the service is published on its own thread before the
		/// executable starts. The process gets the proxy name as an argument, so it may connect
		/// right away. Returns false if the launch fails or no client connects in time.
		/// </summary>
		public bool Start()
		{
			if (!System.IO.File.Exists(ExecutablePath))
			{
				throw new System.ArgumentException(StringTable.Get(1249));
			}
			Service.ClientConnected += OnClientConnected;
			NSNotificationCenter.DefaultCenter.AddObserver(this, new Selector(StringTable.Get(1310)), FoundationConstants.NSConnectionDidDieNotification, null);
			connection = NSConnection.CreateService(Service.ProxyName, Service);
			connection.RunInNewThread();
			connection.ReplyTimeout = Service.Timeout.TotalSeconds;
			connection.RequestTimeout = Service.Timeout.TotalSeconds;
			Kernel.LogService.LogDebug(string.Format(StringTable.Get(1345), Service.ProxyName));
			task = new ManagedTask(ExecutablePath, new string[] { Service.ProxyName, NSProcessInfo.ProcessInfo.ProcessIdentifier.ToString() });
			task.Exited += OnTaskExited;
			task.OutputDataReceived += OnTaskOutputDataReceived;
			try
			{
				task.Start();
			}
			catch (System.Exception ex)
			{
				Kernel.LogService.LogError(ex);
				connection.Invalidate();
				return IsConnected;
			}
			// The wait result is ignored, and isConnected decides the outcome. A timeout stops
			// everything.
			connectedEvent.WaitOne(startTimeout);
			if (!isConnected)
			{
				Kernel.LogService.LogError(string.Format(StringTable.Get(1398)));
				Stop();
				return IsConnected;
			}
			IsConnected = true;
			return IsConnected;
		}

		public void Stop()
		{
			// This guard stops a second run, including the call from OnTaskExited after Stop has
			// already killed the task. isStopped is never reset.
			if (isStopped)
			{
				return;
			}
			isStopped = true;
			if (connection != null)
			{
				connection.Invalidate();
				connection.Dispose();
			}
			Service.ClientConnected -= OnClientConnected;
			Service.Dispose();
			if (task == null)
			{
				IsConnected = false;
				return;
			}
			// Only a running task is stopped. A failure to stop it is logged as information, and
			// cleanup continues.
			if (task.Running)
			{
				try
				{
					task.Stop();
				}
				catch
				{
					Kernel.LogService.LogInfo(string.Format(StringTable.Get(1503), ExecutablePath));
				}
			}
			task.Exited -= OnTaskExited;
			task.OutputDataReceived -= OnTaskOutputDataReceived;
			task.Dispose();
			IsConnected = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Stop();
				NSNotificationCenter.DefaultCenter.RemoveObserver(this, FoundationConstants.NSConnectionDidDieNotification, null);
			}
			base.Dispose(disposing);
		}

		[Export("connectionDidDie:")]
		private void ConnectionDidDie(NSNotification notification)
		{
			// The observer was registered for every connection, so deaths of other NSConnections
			// are ignored.
			if (((NSConnection)notification.Object) != connection)
			{
				return;
			}
			Kernel.LogService.LogDebug(StringTable.Get(1600));
			IsConnected = false;
		}

		private void OnClientConnected(object sender, System.EventArgs e)
		{
			// Runs on the thread that raised ClientConnected, which releases Start's wait.
			Kernel.LogService.LogDebug(StringTable.Get(1659));
			IsConnected = true;
			connectedEvent.Set();
		}

		private void OnTaskExited(object sender)
		{
			Kernel.LogService.LogDebug(string.Format(StringTable.Get(1712), ExecutablePath));
			if (!isStopped)
			{
				Stop();
			}
		}

		private void OnTaskOutputDataReceived(object sender, string data)
		{
			Kernel.LogService.LogDebug(string.Format(StringTable.Get(1771), data));
		}
	}

	internal abstract class IpcService : NSObject
	{
		internal delegate void ClientConnectedHandler(object sender, EventArgs e);

		private string proxyId;

		private NSObject clientProxy;

		private NSObject delegateObject;

		internal event ClientConnectedHandler ClientConnected;

		protected abstract string ServiceName { get; }

		internal abstract System.TimeSpan Timeout { get; }

		[Export("clientConnected")]
		protected abstract void HandleClientConnected();

		[Export("clientConnected:")]
		protected abstract void HandleClientConnected(string proxyName);

		[Export("proxyID")]
		internal string ProxyId
		{
			get
			{
				// Generated once: 16 GUID bytes become 24 base64 characters ending in two padding
				// characters, and keeping the first 22 drops that padding. The Replace calls swap
				// characters taken from StringTable.
				if (proxyId == null)
				{
					string id = Convert.ToBase64String(System.Guid.NewGuid().ToByteArray());
					id = id.Replace(StringTable.Get(454), StringTable.Get(1814)).Replace(StringTable.Get(1817), StringTable.Get(1820));
					proxyId = id.Substring(0, 22);
				}
				return proxyId;
			}
		}

		[Export("proxyName")]
		internal string ProxyName => string.Format(StringTable.Get(1823), ServiceName, ProxyId);

		protected NSObject ClientProxy
		{
			get
			{
				return clientProxy;
			}
			set
			{
				clientProxy = value;
			}
		}

		[Export("delegate")]
		internal NSObject Delegate
		{
			get
			{
				return delegateObject;
			}
			set
			{
				delegateObject = value;
			}
		}

		[DllImport("libc", EntryPoint = "shm_open")]
		protected static extern int ShmOpen(string name, int flags);

		protected void ConnectToClient(string proxyName)
		{
			ConnectToClient<NSObject>(proxyName);
		}

		/// <summary>
		/// Blank names are ignored. On success the root proxy is stored and ClientConnected is
		/// raised, which completes the host's Start. If the lookup throws, the error is only logged
		/// and no event is raised, so Start waits until it times out.
		/// </summary>
		protected void ConnectToClient<T>(string proxyName) where T : NSObject
		{
			if (!string.IsNullOrWhiteSpace(proxyName))
			{
				try
				{
					ClientProxy = NSConnection.GetRootProxy<T>(proxyName, null);
					ClientConnected?.Invoke(this, System.EventArgs.Empty);
				}
				catch (System.Exception ex)
				{
					Kernel.LogService.LogError(ex);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Clears the reference to the delegate object on dispose.
				Delegate = null;
			}
			base.Dispose(disposing);
		}
	}
}
