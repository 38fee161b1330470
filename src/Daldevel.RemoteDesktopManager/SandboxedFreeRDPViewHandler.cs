using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	internal class SandboxedFreeRDPViewHandler : IDisposable
	{
		// Scancodes of the modifier keys released when the view loses the keyboard.
		private static readonly ushort[] ModifierScanCodes = { 0x2A, 0x36, 0x1D, 0x38 };
		private const ushort WindowsKeyScanCode = 0x5B;

		private readonly INSView _view;
		private readonly SandboxedFreeRDPSession _session;
		private NSCursor _cursor = NSCursor.ArrowCursor;
		private bool _sizeChanged;
		private bool _disposed;

		public SandboxedFreeRDPViewHandler(INSView view, SandboxedFreeRDPSession session)
		{
			_view = view;
			_session = session;

			var controller = _session.Controller;
			if (controller != null)
			{
				controller.DesktopUpdated += OnDesktopUpdated;
				controller.DesktopSizeChanged += OnDesktopSizeChanged;
				controller.CursorUpdated += OnCursorUpdated;
			}
		}

		/// <summary>A call to the helper process failed.</summary>
		public event IpcExceptionHandler IpcException;

		/// <summary>The width of the remote desktop, in pixels.</summary>
		public int DesktopWidth { get; private set; }

		/// <summary>The height of the remote desktop, in pixels.</summary>
		public int DesktopHeight { get; private set; }

		/// <summary>The pixels of the remote desktop (32 bits BGRA), shared with the helper process.</summary>
		public IntPtr FrameBuffer
		{
			get { return _session.Controller != null ? _session.Controller.PixelBuffer : IntPtr.Zero; }
		}

		/// <summary>True once after the desktop changed size: the view must rebuild its image before drawing.</summary>
		public bool DoRedraw
		{
			get
			{
				bool redraw = _sizeChanged;
				_sizeChanged = false;
				return redraw;
			}
		}

		#region Keyboard

		public void KeyDown(NSEvent theEvent)
		{
			Forward(c => c.ForwardKeyEvent(theEvent));
		}

		public void KeyUp(NSEvent theEvent)
		{
			Forward(c => c.ForwardKeyEvent(theEvent));
		}

		public void FlagsChanged(NSEvent theEvent)
		{
			Forward(c => c.ForwardKeyEvent(theEvent));
		}

		/// <summary>Releases the modifier keys on the remote side (the view lost the keyboard, or the Mac woke up).</summary>
		public void ReleaseAllKeys()
		{
			Forward(c =>
			{
				foreach (ushort scanCode in ModifierScanCodes)
				{
					c.SendKey(scanCode, (ushort)RDPConstants.KBD_FLAGS_RELEASE);
				}
				c.SendKey(WindowsKeyScanCode, (ushort)(RDPConstants.KBD_FLAGS_RELEASE | RDPConstants.KBD_FLAGS_EXTENDED));
			});
		}

		#endregion

		#region Mouse

		public void MouseDown(NSEvent theEvent) { ForwardMouse(theEvent); }

		public void MouseDragged(NSEvent theEvent) { ForwardMouse(theEvent); }

		public void MouseMoved(NSEvent theEvent) { ForwardMouse(theEvent); }

		public void MouseUp(NSEvent theEvent) { ForwardMouse(theEvent); }

		public void OtherMouseDown(NSEvent theEvent) { ForwardMouse(theEvent); }

		public void OtherMouseDragged(NSEvent theEvent) { ForwardMouse(theEvent); }

		public void OtherMouseUp(NSEvent theEvent) { ForwardMouse(theEvent); }

		public void RightMouseDown(NSEvent theEvent) { ForwardMouse(theEvent); }

		public void RightMouseDragged(NSEvent theEvent) { ForwardMouse(theEvent); }

		public void RightMouseUp(NSEvent theEvent) { ForwardMouse(theEvent); }

		public void ScrollWheel(NSEvent theEvent)
		{
			CGPoint point = ToDesktopPoint(theEvent.LocationInWindow);
			NSNumber scroll = NSNumber.FromDouble(theEvent.DeltaY);
			Forward(c => c.ForwardMouseEvent(theEvent.Type, point, scroll));
		}

		private void ForwardMouse(NSEvent theEvent)
		{
			CGPoint point = ToDesktopPoint(theEvent.LocationInWindow);
			Forward(c => c.ForwardMouseEvent(theEvent.Type, point));
		}

		/// <summary>A point of the window, in the coordinates of the remote desktop (origin at the top left).</summary>
		private CGPoint ToDesktopPoint(CGPoint locationInWindow)
		{
			CGPoint local = _view.ConvertPointFromView(locationInWindow, null);
			CGRect bounds = _view.Bounds;
			if (bounds.Width <= 0 || bounds.Height <= 0 || DesktopWidth <= 0 || DesktopHeight <= 0)
			{
				return local;
			}
			double x = (local.X - bounds.X) * DesktopWidth / bounds.Width;
			double y = (bounds.Height - (local.Y - bounds.Y)) * DesktopHeight / bounds.Height;
			x = Math.Max(0, Math.Min(DesktopWidth - 1, x));
			y = Math.Max(0, Math.Min(DesktopHeight - 1, y));
			return new CGPoint(x, y);
		}

		#endregion

		#region View

		/// <summary>Shows the cursor of the remote session over the whole view.</summary>
		public void ResetCursorRects()
		{
			_view.AddCursorRect(_view.Bounds, _cursor);
		}

		/// <summary>The view changed size: the desktop is drawn again, scaled to it.</summary>
		public void SmartResize()
		{
			_view.SetNeedsDisplayInRect(_view.Bounds);
		}

		private void OnDesktopUpdated(object sender, RdpController.RectEventArgs args)
		{
			_view.SetNeedsDisplayInRect(ToViewRect(args.Rect));
		}

		private void OnDesktopSizeChanged(object sender, RdpController.SizeEventArgs args)
		{
			DesktopWidth = (int)args.Size.Width;
			DesktopHeight = (int)args.Size.Height;
			_sizeChanged = true;
			_view.SetNeedsDisplayInRect(_view.Bounds);
		}

		private void OnCursorUpdated(object sender, RdpController.CursorEventArgs args)
		{
			_cursor = args.Cursor ?? NSCursor.ArrowCursor;
			var view = _view as NSView;
			if (view != null && view.Window != null)
			{
				view.Window.InvalidateCursorRectsForView(view);
			}
		}

		/// <summary>A rectangle of the remote desktop (origin at the top left), in the view's coordinates.</summary>
		private CGRect ToViewRect(CGRect desktopRect)
		{
			CGRect bounds = _view.Bounds;
			if (DesktopWidth <= 0 || DesktopHeight <= 0)
			{
				return bounds;
			}
			double scaleX = bounds.Width / DesktopWidth;
			double scaleY = bounds.Height / DesktopHeight;
			return new CGRect(
				bounds.X + desktopRect.X * scaleX,
				bounds.Y + bounds.Height - (desktopRect.Y + desktopRect.Height) * scaleY,
				desktopRect.Width * scaleX,
				desktopRect.Height * scaleY);
		}

		#endregion

		private void Forward(Action<RdpController> action)
		{
			var controller = _session.Controller;
			if (_disposed || controller == null)
			{
				return;
			}
			try
			{
				action(controller);
			}
			catch (RdpIpcException ex)
			{
				LogManager.LogError(ex);
				var handler = IpcException;
				if (handler != null)
				{
					handler(this, ex);
				}
			}
		}

		public void Dispose()
		{
			if (_disposed)
			{
				return;
			}
			_disposed = true;

			var controller = _session.Controller;
			if (controller != null)
			{
				controller.DesktopUpdated -= OnDesktopUpdated;
				controller.DesktopSizeChanged -= OnDesktopSizeChanged;
				controller.CursorUpdated -= OnCursorUpdated;
			}
		}
	}
}
