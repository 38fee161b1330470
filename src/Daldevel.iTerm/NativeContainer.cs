/*
 * Wraps a native terminal view controller built by a supplied factory and forwards connection,
 * input and selector-based messages to it. The factory receives this container and optional
 * settings, and its result must also be an NSObject so messages can be sent to its handle. Session
 * status comes back from native code through the exported sessionStatusChanged: method. That
 * method updates SessionStatus, which raises SessionStatusChanged only on a real change. Disposal
 * disconnects a connected session before disposing the native object.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using AppKit;
using Foundation;
using Daldevel.Messaging;
using ObjCRuntime;
using CoreGraphics;

namespace Daldevel.iTerm
{
	public class NativeContainer : NSObject
	{
		private INativeViewController nativeViewController;

		public event EventHandler SessionStatusChanged;

		/// <summary>
		/// Same instance as nativeViewController, seen as NSObject. It is null when the factory
		/// result is not an NSObject, which the constructor rejects.
		/// </summary>
		private NSObject NativeObject
		{
			get
			{
				return nativeViewController as NSObject;
			}
		}

		protected INativeViewController NativeViewController
		{
			get
			{
				return nativeViewController;
			}
		}

		public SessionStatus SessionStatus
		{
			get
			{
				return sessionStatus;
			}
			set
			{
				// Equal values are ignored, so repeated native reports of the same status raise no
				// event.
				if (sessionStatus != value)
				{
					sessionStatus = value;

					if (SessionStatusChanged != null)
					{
						SessionStatusChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Starts as Disconnected, so Disconnect sends nothing until native code reports Connected.
		/// </summary>
		private SessionStatus sessionStatus = SessionStatus.Disconnected;

		public NSView SessionView
		{
			get
			{
				return nativeViewController.NativeView;
			}
		}

		public NativeContainer(Func<NSObject, NSDictionary, INativeViewController> funcCreateNativeViewController)
			: this(funcCreateNativeViewController, null)
		{ }

		public NativeContainer(Func<NSObject, NSDictionary, INativeViewController> funcCreateNativeViewController, NSDictionary settings)
		{
			// The container itself goes to the factory along with settings, which are null when
			// the one-argument constructor is used.
			nativeViewController = funcCreateNativeViewController(this, settings);

			if (NativeObject == null)
			{
				throw new Exception("Native object could not be cast to NSObject");
			}
		}

		public void Connect(NSDictionary options)
		{
			nativeViewController.Connect(options);
		}

		public void Disconnect()
		{
			// Only a Connected session is sent disconnect; any other status skips the message.
			if (sessionStatus == SessionStatus.Connected)
			{
				SendMessage(selDisconnect);
			}
		}

		public void Focus()
		{
			var selFocus = new Selector("focus");
			SendMessage(selFocus);
		}

		public void SendInput(NSData data)
		{
			nativeViewController.SendInput(data);
		}

		public void SendMessage(string selectorName)
		{
			var selector = new Selector(selectorName);
			SendMessage(selector);
		}

		public void SendMessage(Selector selector)
		{
			// A selector the native object lacks is logged and skipped rather than sent, because
			// sending it would raise an unrecognized-selector exception in native code.
			if (!NativeObject.RespondsToSelector(selector))
			{
				System.Console.WriteLine("Native object does not implement selector: {0}", selector.Name);
				return;
			}

			Messaging.Messaging.void_objc_msgSend(NativeObject.Handle, selector.Handle);
		}

		public bool SendMessageBool(string selectorName)
		{
			var selector = new Selector(selectorName);
			return SendMessageBool(selector);
		}

		public bool SendMessageBool(Selector selector)
		{
			if (!NativeObject.RespondsToSelector(selector))
			{
				System.Console.WriteLine("Native object does not implement selector: {0}", selector.Name);
				// A missing selector yields false, which callers cannot tell apart from a native
				// false result.
				return false;
			}

			return Messaging.Messaging.bool_objc_msgSend(NativeObject.Handle, selector.Handle);
		}

		public T SendMessage<T>(string selectorName) where T : NSObject
		{
			var selector = new Selector(selectorName);
			return SendMessage<T>(selector);
		}

		public T SendMessage<T>(Selector selector) where T : NSObject
		{
			if (!NativeObject.RespondsToSelector(selector))
			{
				System.Console.WriteLine("Native object does not implement selector: {0}", selector.Name);
				return default(T);
			}

			// The returned handle is wrapped as T, or its existing managed peer is reused; a nil
			// return gives null.
			return Runtime.GetNSObject<T>(API.Messaging.IntPtr_objc_msgSend(NativeObject.Handle, selector.Handle));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Disconnect messages the native object, so it must run before that object is
				// disposed.
				Disconnect();

				if (NativeObject != null)
				{
					NativeObject.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		[Export("sessionStatusChanged:")]
		private void SessionStatusChangedInternal(NSNumber sessionStatus)
		{
			// The NSNumber's integer is cast straight to SessionStatus, so native code must send
			// values matching the enum's numbering.
			this.SessionStatus = (SessionStatus)sessionStatus.Int32Value;
		}

		private static Selector selDisconnect = new Selector("disconnect");
	}
}
