// Stands in for the macOS framework (Foundation): notifications posted in process, timers and the run loop on the main-thread queue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using ObjCRuntime;

namespace Foundation
{
	public class NSNotification : NSObject
	{
		public NSNotification () { }

		public NSNotification (NSCoder coder) { }

		public NSNotification (NSString name, NSObject obj, NSDictionary userInfo)
		{
			Name = name;
			Object = obj;
			UserInfo = userInfo;
		}

		public static NSNotification FromName (string name, NSObject obj = null) => new NSNotification (new NSString (name), obj, null);

		public static NSNotification FromName (string name, NSObject obj, NSDictionary userInfo) => new NSNotification (new NSString (name), obj, userInfo);

		public virtual NSString Name { get; }

		public virtual NSObject Object { get; }

		public virtual NSDictionary UserInfo { get; }
	}

	public class NSNotificationEventArgs : EventArgs
	{
		public NSNotificationEventArgs (NSNotification notification) { Notification = notification; }

		public NSNotification Notification { get; }
	}

	public class NSNotificationCenter : NSObject
	{
		sealed class Registration : NSObject
		{
			public NSObject Observer;
			public Selector Selector;
			public Action<NSNotification> Handler;
			public string Name;
			public NSObject Sender;
		}

		readonly List<Registration> registrations = new List<Registration> ();

		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter ();

		public NSObject AddObserver (NSString aName, Action<NSNotification> notify, NSObject fromObject)
		{
			var r = new Registration { Handler = notify, Name = aName, Sender = fromObject };
			lock (registrations)
				registrations.Add (r);
			return r;
		}

		public NSObject AddObserver (NSString aName, Action<NSNotification> notify) => AddObserver (aName, notify, null);

		public NSObject AddObserver (string aName, Action<NSNotification> notify) => AddObserver (new NSString (aName), notify, null);

		[Export ("addObserver:selector:name:object:")]
		public virtual void AddObserver (NSObject observer, Selector aSelector, NSString aName, NSObject anObject)
		{
			lock (registrations)
				registrations.Add (new Registration { Observer = observer, Selector = aSelector, Name = aName, Sender = anObject });
		}

		public void AddObserver (NSObject observer, Selector aSelector, string aName, NSObject anObject) => AddObserver (observer, aSelector, aName == null ? null : new NSString (aName), anObject);

		public virtual void RemoveObserver (NSObject observer)
		{
			lock (registrations)
				registrations.RemoveAll (r => r == observer || r.Observer == observer);
		}

		public virtual void RemoveObserver (NSObject observer, NSString aName, NSObject anObject)
		{
			lock (registrations)
				registrations.RemoveAll (r => (r == observer || r.Observer == observer) && (aName == null || r.Name == aName) && (anObject == null || r.Sender == anObject));
		}

		public void RemoveObserver (NSObject observer, string aName, NSObject anObject = null) => RemoveObserver (observer, aName == null ? null : new NSString (aName), anObject);

		public virtual void PostNotification (NSNotification notification)
		{
			List<Registration> targets;
			lock (registrations)
				targets = registrations.Where (r => (r.Name == null || r.Name == notification.Name) && (r.Sender == null || r.Sender == notification.Object)).ToList ();
			foreach (var r in targets) {
				if (r.Handler != null)
					r.Handler (notification);
				else
					Runtime.InvokeSelector (r.Observer, r.Selector, notification);
			}
		}
	}

	public enum NSRunLoopMode
	{
		Default,
		Common,
		EventTracking,
		ModalPanel,
		Connection,
		Other = 1000,
	}

	public class NSTimer : NSObject
	{
		static readonly List<NSTimer> scheduled = new List<NSTimer> ();
		readonly Action<NSTimer> action;

		static NSTimer ()
		{
			MainThreadQueue.Timers.Due += RunDue;
			MainThreadQueue.Timers.NextDue = NextDue;
		}

		public NSTimer (NSDate date, TimeSpan when, Action<NSTimer> action, bool repeats) : this (date, when.TotalSeconds, action, repeats) { }

		public NSTimer (NSDate date, double seconds, Action<NSTimer> action, bool repeats)
		{
			this.action = action;
			TimeInterval = Math.Max (seconds, 0.0001);
			Repeats = repeats;
			FireDate = date;
		}

		public static NSTimer CreateTimer (double seconds, Action<NSTimer> action) => new NSTimer (NSDate.FromTimeIntervalSinceNow (seconds), seconds, action, false);

		public static NSTimer CreateTimer (TimeSpan when, Action<NSTimer> action) => CreateTimer (when.TotalSeconds, action);

		public static NSTimer CreateRepeatingTimer (double seconds, Action<NSTimer> action) => new NSTimer (NSDate.FromTimeIntervalSinceNow (seconds), seconds, action, true);

		public static NSTimer CreateRepeatingTimer (TimeSpan when, Action<NSTimer> action) => CreateRepeatingTimer (when.TotalSeconds, action);

		public static NSTimer CreateTimer (double interval, bool repeats, Action<NSTimer> block) => new NSTimer (NSDate.FromTimeIntervalSinceNow (interval), interval, block, repeats);

		public static NSTimer CreateScheduledTimer (double seconds, Action<NSTimer> action) => Schedule (CreateTimer (seconds, action));

		public static NSTimer CreateScheduledTimer (TimeSpan when, Action<NSTimer> action) => CreateScheduledTimer (when.TotalSeconds, action);

		public static NSTimer CreateScheduledTimer (double interval, bool repeats, Action<NSTimer> block) => Schedule (CreateTimer (interval, repeats, block));

		public static NSTimer CreateRepeatingScheduledTimer (double seconds, Action<NSTimer> action) => Schedule (CreateRepeatingTimer (seconds, action));

		public static NSTimer CreateRepeatingScheduledTimer (TimeSpan when, Action<NSTimer> action) => CreateRepeatingScheduledTimer (when.TotalSeconds, action);

		internal static NSTimer Schedule (NSTimer timer)
		{
			lock (scheduled) {
				if (timer.IsValid && !scheduled.Contains (timer))
					scheduled.Add (timer);
			}
			MainThreadQueue.BeginInvoke (() => { });
			return timer;
		}

		public virtual NSDate FireDate { get; set; }

		public virtual double TimeInterval { get; }

		public bool Repeats { get; }

		public virtual bool IsValid { get; private set; } = true;

		public NSObject UserInfo { get; set; }

		public virtual void Fire ()
		{
			if (!IsValid)
				return;
			action?.Invoke (this);
			if (!Repeats)
				Invalidate ();
		}

		public virtual void Invalidate ()
		{
			IsValid = false;
			lock (scheduled)
				scheduled.Remove (this);
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing)
				Invalidate ();
			base.Dispose (disposing);
		}

		static void RunDue ()
		{
			var now = NSDate.Now.SecondsSinceReferenceDate;
			List<NSTimer> due;
			lock (scheduled)
				due = scheduled.Where (t => t.FireDate.SecondsSinceReferenceDate <= now).ToList ();
			foreach (var t in due) {
				if (!t.IsValid)
					continue;
				if (t.Repeats) {
					// the next fire date keeps to the timer's rhythm, skipping the beats that were missed
					var next = t.FireDate.SecondsSinceReferenceDate + t.TimeInterval;
					if (next <= now)
						next = now + t.TimeInterval - ((now - next) % t.TimeInterval);
					t.FireDate = NSDate.FromTimeIntervalSinceReferenceDate (next);
				}
				t.Fire ();
			}
		}

		static TimeSpan NextDue ()
		{
			lock (scheduled) {
				if (scheduled.Count == 0)
					return TimeSpan.FromMilliseconds (250);
				var wait = scheduled.Min (t => t.FireDate.SecondsSinceReferenceDate) - NSDate.Now.SecondsSinceReferenceDate;
				return TimeSpan.FromSeconds (Math.Max (0, Math.Min (wait, 0.25)));
			}
		}
	}

	public class NSRunLoop : NSObject
	{
		static readonly NSRunLoop main = new NSRunLoop ();

		public static NSString NSDefaultRunLoopMode { get; } = new NSString ("kCFRunLoopDefaultMode");

		public static NSString NSRunLoopCommonModes { get; } = new NSString ("kCFRunLoopCommonModes");

		public static NSRunLoop Main => main;

		/// <summary>There is one run loop: the main-thread queue.</summary>
		public static NSRunLoop Current => main;

		/// <summary>Runs the queued actions and due timers on the calling (main) thread until the date.</summary>
		public void RunUntil (NSDate date)
		{
			var end = (DateTime) date;
			while (DateTime.UtcNow < end && !MainThreadQueue.IsStopped) {
				MainThreadQueue.RunPending ();
				var left = end - DateTime.UtcNow;
				Thread.Sleep (left < TimeSpan.FromMilliseconds (10) ? (left > TimeSpan.Zero ? left : TimeSpan.Zero) : TimeSpan.FromMilliseconds (10));
			}
		}

		public bool RunUntil (NSRunLoopMode mode, NSDate date)
		{
			RunUntil (date);
			return true;
		}

		public bool RunUntil (NSString mode, NSDate limitDate)
		{
			RunUntil (limitDate);
			return true;
		}

		public void Run () => RunUntil (NSDate.DistantFuture);

		/// <summary>A scheduled timer already fires in every mode of the one run loop: adding it to a mode changes nothing.</summary>
		public void AddTimer (NSTimer timer, NSRunLoopMode forMode) { }

		public void Stop () => MainThreadQueue.Stop ();
	}

	public class NSThread : NSObject
	{
		public static bool IsMain => MainThreadQueue.IsMainThread;

		public virtual bool IsMainThread => IsMain;

		public static NSThread Current => new NSThread ();

		public static NSThread MainThread => new NSThread ();
	}

	public class NSAutoreleasePool : NSObject
	{
	}
}
