// Stands in for the macOS framework (Xamarin.Mac Foundation): the root object of Objective-C.
// A handle is a number handed out by the stand-in, mapped back to its managed object.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Foundation
{
	public struct NSObjectFlag
	{
		public static readonly NSObjectFlag Empty;
	}

	public partial class NSObject : IDisposable, IEquatable<NSObject>
	{
		static long lastHandle = 0x1000;
		static readonly Dictionary<IntPtr, WeakReference> objects = new Dictionary<IntPtr, WeakReference> ();

		public IntPtr Handle { get; private set; }

		public NSObject ()
		{
			Handle = new IntPtr (Interlocked.Add (ref lastHandle, 16));
			lock (objects)
				objects [Handle] = new WeakReference (this);
		}

		public NSObject (NSObjectFlag x) : this ()
		{
		}

		protected NSObject (IntPtr handle) : this (handle, false)
		{
		}

		protected NSObject (IntPtr handle, bool alloced)
		{
			if (handle == IntPtr.Zero)
				handle = new IntPtr (Interlocked.Add (ref lastHandle, 16));
			Handle = handle;
			lock (objects)
				objects [Handle] = new WeakReference (this);
		}

		internal static NSObject Lookup (IntPtr handle)
		{
			lock (objects)
				return objects.TryGetValue (handle, out var r) ? r.Target as NSObject : null;
		}

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
		}

		// value types of Foundation (NSString, NSNumber, ...) override Equals (object); both forms agree
		public bool Equals (NSObject obj) => Equals ((object) obj);

		public override bool Equals (object obj) => obj is NSObject o && o.Handle == Handle;

		public override int GetHashCode () => Handle.GetHashCode ();

		public virtual string Description => GetType ().Name;

		public override string ToString () => Description;

		public void InvokeOnMainThread (Action action) => MainThreadQueue.Invoke (action);

		public void BeginInvokeOnMainThread (Action action) => MainThreadQueue.BeginInvoke (action);

		public static NSObject FromObject (object obj)
		{
			switch (obj) {
			case null: return null;
			case NSObject o: return o;
			case string s: return new NSString (s);
			default: return NSObjectBox.Box (obj);
			}
		}
	}
}
