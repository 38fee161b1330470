/*
 * Binds a native Objective-C class registered as iTermViewController and exposes it through
 * INativeViewController, the contract NativeContainer uses. Each constructor and method sends
 * cached selector handles through API.Messaging. It uses objc_msgSend when the instance's runtime
 * type is declared in the same assembly as API.Messaging, and objc_msgSendSuper otherwise. The
 * initializers send a native init message and pass the returned pointer to InitializeHandle. Null
 * managed arguments become nil handles, except in SendInput, which rejects null data.
 */
using System;
using System.ComponentModel;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Daldevel.iTerm
{
	/// <summary>
	/// Members NativeContainer calls on the factory's result; that result must also be an NSObject.
	/// </summary>
	public interface INativeViewController
	{
		NSView NativeView { get; }

		void Connect(NSDictionary options);

		void SendInput(NSData data);
	}

	/// <summary>
	/// The true flag marks this as a wrapper of an existing native class, so the registrar does not
	/// create a new Objective-C class under this name.
	/// </summary>
	[Register("iTermViewController", true)]
	public class iTermViewController : NSViewController, INativeViewController
	{
		private const string selConnectWithOptions_ = "connectWithOptions:";
		private const string selInitWithOwner_AndSettings_AndBroadcastingDelegate_ = "initWithOwner:andSettings:andBroadcastingDelegate:";
		private const string selNativeView = "nativeView";
		private const string selSendInput_ = "sendInput:";

		/// <summary>
		/// Selector and class handles are resolved once, when the type initializes, and reused on
		/// every call.
		/// </summary>
		private static readonly IntPtr selConnectWithOptions_Handle = Selector.GetHandle(selConnectWithOptions_);
		private static readonly IntPtr selInitWithOwner_AndSettings_AndBroadcastingDelegate_Handle = Selector.GetHandle(selInitWithOwner_AndSettings_AndBroadcastingDelegate_);
		private static readonly IntPtr selNativeViewHandle = Selector.GetHandle(selNativeView);
		private static readonly IntPtr selSendInput_Handle = Selector.GetHandle(selSendInput_);
		/// <summary>
		/// Returned from ClassHandle, so the runtime treats instances as the native
		/// iTermViewController class.
		/// </summary>
		private static readonly IntPtr class_ptr = Class.GetHandle("iTermViewController");

		public override IntPtr ClassHandle
		{
			get
			{
				return class_ptr;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export("init")]
		public iTermViewController()
			: base(NSObjectFlag.Empty)
		{
			// Direct binding holds only when the runtime type is declared in the same assembly as
			// API.Messaging. A subclass declared elsewhere is sent to super, so its own exported
			// init is not called again.
			IsDirectBinding = GetType().Assembly == API.Messaging.this_assembly;

			var selInit = Selector.GetHandle("init");
			var handle = IsDirectBinding
				? API.Messaging.IntPtr_objc_msgSend(Handle, selInit)
				: API.Messaging.IntPtr_objc_msgSendSuper(SuperHandle, selInit);

			// InitializeHandle adopts the pointer returned by init, which may differ from the
			// allocated one, and uses the selector name when reporting a failed init.
			InitializeHandle(handle, "init");
		}

		[DesignatedInitializer]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export("initWithCoder:")]
		public iTermViewController(NSCoder coder)
			: base(NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType().Assembly == API.Messaging.this_assembly;

			var selInitWithCoder = Selector.GetHandle("initWithCoder:");
			var handle = IsDirectBinding
				? API.Messaging.IntPtr_objc_msgSend_IntPtr(Handle, selInitWithCoder, coder.Handle)
				: API.Messaging.IntPtr_objc_msgSendSuper_IntPtr(SuperHandle, selInitWithCoder, coder.Handle);

			InitializeHandle(handle, "initWithCoder:");
		}

		/// <summary>
		/// Sends no native init message; derived types that initialize the native side themselves
		/// use this.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public iTermViewController(NSObjectFlag t)
			: base(t)
		{
			IsDirectBinding = GetType().Assembly == API.Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps an existing native instance without sending any init.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public iTermViewController(IntPtr handle)
			: base(handle)
		{
			IsDirectBinding = GetType().Assembly == API.Messaging.this_assembly;
		}

		[Export("initWithOwner:andSettings:andBroadcastingDelegate:")]
		public iTermViewController(NSObject parent, NSDictionary settings, NSObject broadcastingDelegate)
			: base(NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType().Assembly == API.Messaging.this_assembly;

			// Null arguments become nil handles; the native initializer decides whether nil is
			// acceptable.
			var parentHandle = HandleOf(parent);
			var settingsHandle = HandleOf(settings);
			var delegateHandle = HandleOf(broadcastingDelegate);

			var handle = IsDirectBinding
				? API.Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr_IntPtr(Handle, selInitWithOwner_AndSettings_AndBroadcastingDelegate_Handle, parentHandle, settingsHandle, delegateHandle)
				: API.Messaging.IntPtr_objc_msgSendSuper_IntPtr_IntPtr_IntPtr(SuperHandle, selInitWithOwner_AndSettings_AndBroadcastingDelegate_Handle, parentHandle, settingsHandle, delegateHandle);

			InitializeHandle(handle, selInitWithOwner_AndSettings_AndBroadcastingDelegate_);
		}

		[Export("connectWithOptions:")]
		public virtual void Connect(NSDictionary options)
		{
			var optionsHandle = HandleOf(options);

			if (IsDirectBinding)
			{
				API.Messaging.void_objc_msgSend_IntPtr(Handle, selConnectWithOptions_Handle, optionsHandle);
			}
			else
			{
				API.Messaging.void_objc_msgSendSuper_IntPtr(SuperHandle, selConnectWithOptions_Handle, optionsHandle);
			}
		}

		[Export("sendInput:")]
		public virtual void SendInput(NSData data)
		{
			// Unlike the other methods, null data is rejected before any message is sent.
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			if (IsDirectBinding)
			{
				API.Messaging.void_objc_msgSend_IntPtr(Handle, selSendInput_Handle, data.Handle);
			}
			else
			{
				API.Messaging.void_objc_msgSendSuper_IntPtr(SuperHandle, selSendInput_Handle, data.Handle);
			}
		}

		public virtual NSView NativeView
		{
			[Export("nativeView")]
			get
			{
				var viewHandle = IsDirectBinding
					? API.Messaging.IntPtr_objc_msgSend(Handle, selNativeViewHandle)
					: API.Messaging.IntPtr_objc_msgSendSuper(SuperHandle, selNativeViewHandle);

				// Maps the native view to its managed wrapper. A nil view yields null, which
				// NativeContainer.SessionView passes on unchanged.
				return Runtime.GetNSObject<NSView>(viewHandle);
			}
		}

		private static IntPtr HandleOf(NSObject obj)
		{
			return obj == null ? IntPtr.Zero : obj.Handle;
		}
	}
}
