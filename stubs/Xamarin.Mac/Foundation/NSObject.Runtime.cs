// Stands in for the macOS framework (Foundation): the NSObject members that bindings and callers use for the
// Objective-C runtime (class and super handles, selectors performed through the main-thread queue, copies).
using System;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	public partial class NSObject : INativeObject
	{
		IntPtr classHandle;

		public virtual IntPtr ClassHandle => classHandle != IntPtr.Zero ? classHandle : (classHandle = Class.GetHandle (GetType ()));

		/// <summary>The object seen as its superclass (objc_super); here the same handle.</summary>
		public IntPtr SuperHandle => Handle;

		protected internal bool IsDirectBinding { get; set; } = true;

		public Class Class => new Class (GetType ());

		public Class Superclass => GetType ().BaseType == null ? null : new Class (GetType ().BaseType);

		protected void InitializeHandle (IntPtr handle) => InitializeHandle (handle, "init*");

		protected void InitializeHandle (IntPtr handle, string initSelector)
		{
			if (handle == IntPtr.Zero)
				throw new Exception (string.Format ("Could not initialize an instance of the type '{0}': the native '{1}' method returned nil.", GetType ().FullName, initSelector));
			if (handle == Handle)
				return;
			lock (objects) {
				objects.Remove (Handle);
				Handle = handle;
				objects [Handle] = new WeakReference (this);
			}
		}

		[Export ("respondsToSelector:")]
		public virtual bool RespondsToSelector (Selector sel) => Runtime.RespondsTo (this, sel);

		[Export ("conformsToProtocol:")]
		public virtual bool ConformsToProtocol (IntPtr protocol) => false;

		[Export ("isEqual:")]
		public virtual bool IsEqual (NSObject anObject) => Equals (anObject);

		[Export ("isKindOfClass:")]
		public virtual bool IsKindOfClass (Class aClass)
		{
			var t = aClass == null ? null : Class.Lookup (aClass);
			return t != null ? t.IsInstanceOfType (this) : aClass != null && Enumerable.Repeat (GetType (), 1).Any (x => {
				for (var b = x; b != null; b = b.BaseType)
					if (Class.RegisteredName (b) == aClass.Name)
						return true;
				return false;
			});
		}

		[Export ("performSelector:")]
		public virtual NSObject PerformSelector (Selector aSelector) => Runtime.InvokeSelector (this, aSelector) as NSObject;

		[Export ("performSelector:withObject:")]
		public virtual NSObject PerformSelector (Selector aSelector, NSObject anObject) => Runtime.InvokeSelector (this, aSelector, anObject) as NSObject;

		[Export ("performSelector:withObject:withObject:")]
		public virtual NSObject PerformSelector (Selector aSelector, NSObject object1, NSObject object2) => Runtime.InvokeSelector (this, aSelector, object1, object2) as NSObject;

		/// <summary>Sends the message on the main thread's run loop after the delay, as Cocoa does (even for a zero delay).</summary>
		[Export ("performSelector:withObject:afterDelay:")]
		public virtual void PerformSelector (Selector selector, NSObject withObject, double afterDelay)
		{
			Action send = () => Runtime.InvokeSelector (this, selector, selector.Name.IndexOf (':') >= 0 ? new object [] { withObject } : new object [0]);
			if (afterDelay <= 0)
				MainThreadQueue.BeginInvoke (send);
			else
				NSTimer.CreateScheduledTimer (afterDelay, t => send ());
		}

		[Export ("performSelectorOnMainThread:withObject:waitUntilDone:")]
		public virtual void PerformSelector (Selector sel, NSObject obj, bool wait)
		{
			Action send = () => Runtime.InvokeSelector (this, sel, sel.Name.IndexOf (':') >= 0 ? new object [] { obj } : new object [0]);
			if (wait)
				MainThreadQueue.Invoke (send);
			else
				MainThreadQueue.BeginInvoke (send);
		}

		public void Invoke (Action action, double delay)
		{
			if (delay <= 0)
				MainThreadQueue.BeginInvoke (action);
			else
				NSTimer.CreateScheduledTimer (delay, t => action ());
		}

		public void Invoke (Action action, TimeSpan delay) => Invoke (action, delay.TotalSeconds);

		/// <summary>An immutable copy (NSCopying): immutable values are their own copy; others answer copyWithZone:.</summary>
		[Export ("copy")]
		public virtual NSObject Copy ()
		{
			switch (this) {
			case NSMutableArray a: return NSArray.FromNSObjects (a.ToArray ());
			case NSMutableDictionary d: return new NSDictionary (d);
			case NSMutableSet s: return new NSSet (s);
			case NSMutableAttributedString m: return new NSAttributedString (m);
			case NSString _: case NSNumber _: case NSValue _: case NSDate _: case NSArray _: case NSDictionary _: case NSSet _: case NSUrl _: case NSAttributedString _: case NSNull _: case NSIndexPath _:
				return this;
			case NSMutableData md: return NSData.FromArray (md.ToArray ());
			case NSData data: return data;
			case NSIndexSet i: return new NSIndexSet (i);
			}
			if (Runtime.RespondsTo (this, new Selector ("copyWithZone:")))
				return Runtime.InvokeSelector (this, new Selector ("copyWithZone:"), IntPtr.Zero) as NSObject;
			throw new ObjCException (new NSException ("NSInvalidArgumentException", "-[" + Class.RegisteredName (GetType ()) + " copyWithZone:]: unrecognized selector sent to instance", null));
		}

		[Export ("mutableCopy")]
		public virtual NSObject MutableCopy ()
		{
			switch (this) {
			case NSArray a: return NSMutableArray.FromNSObjects (a.ToArray ());
			case NSDictionary d: return new NSMutableDictionary (d);
			case NSSet s: return new NSMutableSet (s);
			case NSAttributedString s: return new NSMutableAttributedString (s);
			case NSString s: return new NSMutableString (s);
			case NSIndexSet i: return new NSMutableIndexSet (i);
			}
			throw new ObjCException (new NSException ("NSInvalidArgumentException", "-[" + Class.RegisteredName (GetType ()) + " mutableCopyWithZone:]: unrecognized selector sent to instance", null));
		}

		public NSObject DangerousRetain () => this;

		public void DangerousRelease () { }

		public NSObject DangerousAutorelease () => this;

		[Export ("retain")]
		public NSObject Retain () => this;

		[Export ("release")]
		public void Release () { }

		[Export ("autorelease")]
		public NSObject Autorelease () => this;

		[Export ("init")]
		public NSObject Init () => this;

		public static NSObject Alloc (Class kls) => Activator.CreateInstance (Class.Lookup (kls) ?? typeof (NSObject)) as NSObject;
	}

	public class NSMutableString : NSString
	{
		public NSMutableString () { }

		public NSMutableString (string str) : base (str) { }

		public NSMutableString (nint capacity) { }
	}
}
