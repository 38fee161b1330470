/*
 * Binds a native Objective-C class named X509Certificate that holds certificate bytes with the
 * hostname and port they belong to. Each constructor and getter turns into an Objective-C message
 * on the wrapped native object. The flag IsDirectBinding, set in every constructor, picks the
 * dispatch path: objc_msgSend when the object's type lives in this assembly, otherwise
 * objc_msgSendSuper to reach the superclass implementation. Selector and class handles are looked
 * up once into static fields and reused on every call.
 */
using System;
using System.ComponentModel;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using AppKit;
namespace Daldevel.FreeRDP {
	[Register ("X509Certificate", true)]
	public class X509Certificate : NSObject {
		/// <summary>
		/// Gives the runtime the native class handle that is looked up by name below.
		/// </summary>
		public override IntPtr ClassHandle { get { return class_ptr; } }

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public X509Certificate () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding) {
				// The native init result becomes this wrapper's handle.
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public X509Certificate (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public X509Certificate (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}

		[Export ("initWithData:hostname:andPort:")]
		public X509Certificate (NSData data, string hostname, int port) : base (NSObjectFlag.Empty)
		{
			// Both arguments are checked before any native string is made, so a null never leaks
			// one; port is passed through unchecked.
			if (data == null)
				throw new ArgumentNullException ("data");
			if (hostname == null)
				throw new ArgumentNullException ("hostname");
			var nsstring0 = NSString.CreateNative (hostname);
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr_int (this.Handle, selInitWithData_Hostname_AndPort_Handle, data.Handle, nsstring0, port), "initWithData:hostname:andPort:");
			} else {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper_IntPtr_IntPtr_int (this.SuperHandle, selInitWithData_Hostname_AndPort_Handle, data.Handle, nsstring0, port), "initWithData:hostname:andPort:");
			}
			// The temporary native hostname string is released only after the init message
			// returns.
			NSString.ReleaseNative (nsstring0);
		}
		static readonly IntPtr selDataHandle = Selector.GetHandle ("data");

		public virtual NSData Data {
			[Export ("data")]
			get  {
				NSData retval;
				if (IsDirectBinding) {
					// The returned handle is wrapped as a managed NSData object.
					retval = Runtime.GetNSObject<NSData>(API.Messaging.IntPtr_objc_msgSend (this.Handle, selDataHandle));
				} else {
					retval = Runtime.GetNSObject<NSData>(API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selDataHandle));
				}
				return retval;
			}
		}
		static readonly IntPtr selHostnameHandle = Selector.GetHandle ("hostname");

		public virtual string Hostname {
			[Export ("hostname")]
			get  {
				if (IsDirectBinding) {
					return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, selHostnameHandle));
				} else {
					return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selHostnameHandle));
				}
			}
		}
		static readonly IntPtr selInitWithData_Hostname_AndPort_Handle = Selector.GetHandle ("initWithData:hostname:andPort:");
		static readonly IntPtr selPortHandle = Selector.GetHandle ("port");

		public virtual int Port {
			[Export ("port")]
			get  {
				if (IsDirectBinding) {
					// The port comes back as a plain int with no conversion.
					return API.Messaging.int_objc_msgSend (this.Handle, selPortHandle);
				} else {
					return API.Messaging.int_objc_msgSendSuper (this.SuperHandle, selPortHandle);
				}
			}
		}
		static readonly IntPtr class_ptr = Class.GetHandle ("X509Certificate");

		const string selData = "data";
		const string selHostname = "hostname";
		const string selInitWithData_Hostname_AndPort_ = "initWithData:hostname:andPort:";
		const string selPort = "port";
	}
}
