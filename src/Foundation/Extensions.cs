using System;
using System.Linq;

namespace Foundation
{
	public static partial class Extensions
	{
		/// <summary>Shows the controller as a modal dialog over the window (the main window when null) and returns how it ended.</summary>
		public static System.Windows.Forms.DialogResult ShowDialog(global::Client.BaseViewController controller, AppKit.NSWindow window)
		{
			return global::Daldevel.RemoteDesktopManager.DialogHelper.RunSheetForController(controller, window);
		}

		public static NSString ToNSString(this string value)
		{
			return value == null ? null : new NSString(value);
		}

		public static NSValue ToNSValue(this CoreGraphics.CGSize size)
		{
			return NSValue.FromCGSize(size);
		}

		public static NSObject[] ToManagedArray(this NSArray array)
		{
			return ToManagedArray<NSObject>(array);
		}

		public static T[] ToManagedArray<T>(this NSArray array) where T : NSObject
		{
			if (array == null)
			{
				return new T[0];
			}

			return array.OfType<T>().ToArray();
		}

		public static NSMutableArray ToNSMutableArray<T>(this System.Collections.Generic.IEnumerable<T> items) where T : NSObject
		{
			var array = new NSMutableArray();
			if (items != null)
			{
				array.AddObjects(items.Cast<NSObject>().ToArray());
			}

			return array;
		}

		/// <summary>
		/// Expands every item of the outline, children included.
		/// </summary>
		public static void ExpandAll(this AppKit.NSOutlineView outlineView)
		{
			outlineView.ExpandItem(null, true);
		}

		/// <summary>
		/// Collapses every item of the outline, children included.
		/// </summary>
		public static void CollapseAll(this AppKit.NSOutlineView outlineView)
		{
			// Last rows first: an item's children come after it, so each collapse leaves the rows above in place.
			var items = Enumerable.Range(0, (int)outlineView.RowCount)
				.Reverse()
				.Select(row => outlineView.ItemAtRow(row))
				.Where(item => item != null && outlineView.IsItemExpanded(item))
				.ToList();

			foreach (var item in items)
			{
				outlineView.CollapseItem(item, true);
			}
		}

		/// <summary>
		/// The items of a typed array, typed.
		/// </summary>
		public static T[] ToManagedArray<T>(this NSArray<T> array) where T : class, ObjCRuntime.INativeObject
		{
			if (array == null)
			{
				return new T[0];
			}

			return ((NSArray)array).OfType<T>().ToArray();
		}

		/// <summary>
		/// The date in local time.
		/// </summary>
		public static DateTime ToDateTime(this NSDate date)
		{
			if (date == null)
			{
				return DateTime.MinValue;
			}

			var utc = DateTime.SpecifyKind((DateTime)date, DateTimeKind.Utc);
			if (utc == DateTime.MinValue || utc == DateTime.MaxValue)
			{
				return DateTime.SpecifyKind(utc, DateTimeKind.Local);
			}

			return utc.ToLocalTime();
		}

		/// <summary>
		/// The image encoded as TIFF data (what the bitmap readers take); null for no image.
		/// </summary>
		public static NSData ToNSData(this AppKit.NSImage image)
		{
			return image == null ? null : image.AsTiff();
		}

		/// <summary>
		/// The date in universal time.
		/// </summary>
		public static DateTime ToDateTimeUtc(this NSDate date)
		{
			if (date == null)
			{
				return DateTime.MinValue;
			}

			return DateTime.SpecifyKind((DateTime)date, DateTimeKind.Utc);
		}

		/// <summary>
		/// A date without kind is taken as local time.
		/// </summary>
		public static NSDate ToNSDate(this DateTime date)
		{
			if (date.Kind == DateTimeKind.Unspecified)
			{
				date = DateTime.SpecifyKind(date, DateTimeKind.Local);
			}

			return (NSDate)date;
		}

		public static NSDate ToNSDate(this DateTime? date)
		{
			return date.HasValue ? date.Value.ToNSDate() : null;
		}

		/// <summary>
		/// Opens the address in the web view (its main frame).
		/// </summary>
		public static void Navigate(this WebKit.WebView webView, string url)
		{
			if (webView == null || string.IsNullOrEmpty(url))
			{
				return;
			}

			webView.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl(url)));
		}
	}
}
