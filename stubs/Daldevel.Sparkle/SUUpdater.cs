// Stands in for Daldevel.Sparkle (binding of the Sparkle update framework): the updater keeps its feed and
// delegate and finds no update; the appcast it would load holds no item.
using Foundation;

namespace Daldevel.Sparkle
{
	public class SUUpdater : NSObject
	{
		static SUUpdater sharedUpdater;

		public static SUUpdater SharedUpdater
		{
			get { return sharedUpdater ?? (sharedUpdater = new SUUpdater ()); }
		}

		public NSUrl FeedURL { get; set; }

		public NSObject Delegate { get; private set; }

		public void SetDelegate (NSObject value)
		{
			Delegate = value;
		}

		/// <summary>Checks the feed for a newer version: the appcast holds no item, so the delegate is told it
		/// loaded an empty one and no update is offered.</summary>
		public void CheckForUpdates (NSObject sender)
		{
			var selector = new ObjCRuntime.Selector ("updater:didFinishLoadingAppcast:");
			if (Delegate != null && Delegate.RespondsToSelector (selector))
				Delegate.PerformSelector (selector, this, new SUAppcast ());
		}
	}

	public class SUAppcast : NSObject
	{
		public SUAppcast ()
		{
			Items = new SUAppcastItem [0];
		}

		public SUAppcastItem [] Items { get; private set; }
	}

	public class SUAppcastItem : NSObject
	{
		public NSUrl FileURL { get; set; }

		public string VersionString { get; set; }
	}
}
