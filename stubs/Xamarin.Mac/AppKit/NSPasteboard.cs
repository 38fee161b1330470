// Stands in for the macOS framework (AppKit): the pasteboard in memory (items of typed data, data providers asked on
// reading), the workspace (opening a URL or a file hands on to xdg-open) and running applications.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Foundation;

namespace AppKit
{
	public partial class NSPasteboard : NSObject
	{
		static readonly Dictionary<string, NSPasteboard> named = new Dictionary<string, NSPasteboard> ();
		readonly List<NSPasteboardItem> items = new List<NSPasteboardItem> ();

		public NSPasteboard () { }

		public NSPasteboard (IntPtr handle) : base (handle) { }

		public static NSString NSPasteboardTypeString { get; } = new NSString ("public.utf8-plain-text");

		public static NSString NSStringType { get; } = new NSString ("NSStringPboardType");

		public static NSString NSPasteboardNameGeneral { get; } = new NSString ("Apple CFPasteboard general");

		public static NSPasteboard GeneralPasteboard => FromName (NSPasteboardNameGeneral);

		public static NSPasteboard FromName (string name)
		{
			lock (named) {
				if (!named.TryGetValue (name, out var pb))
					named [name] = pb = new NSPasteboard { Name = name };
				return pb;
			}
		}

		public virtual string Name { get; private set; }

		public virtual nint ChangeCount { get; private set; }

		public virtual string [] Types => items.SelectMany (i => i.Types).Distinct ().ToArray ();

		/// <summary>Empties the pasteboard (telling the data providers they are done); returns the new change count.</summary>
		public virtual nint ClearContents ()
		{
			var providers = items.SelectMany (i => i.Providers).Distinct ().ToList ();
			items.Clear ();
			ChangeCount++;
			foreach (var p in providers)
				p.FinishedWithDataProvider (this);
			return ChangeCount;
		}

		public virtual nint DeclareTypes (string [] newTypes, NSObject newOwner)
		{
			ClearContents ();
			var item = new NSPasteboardItem ();
			foreach (var t in newTypes ?? new string [0])
				item.Declare (t);
			Add (item);
			return ChangeCount;
		}

		void Add (NSPasteboardItem item)
		{
			item.Pasteboard = this;
			items.Add (item);
		}

		NSPasteboardItem FirstItem ()
		{
			if (items.Count == 0)
				Add (new NSPasteboardItem ());
			return items [0];
		}

		public virtual bool WriteObjects (INSPasteboardWriting [] objects)
		{
			foreach (var o in objects ?? new INSPasteboardWriting [0]) {
				switch (o) {
				case NSPasteboardItem item:
					Add (item);
					break;
				default:
					return false;
				}
			}
			ChangeCount++;
			return true;
		}

		public virtual bool SetStringForType (string str, string dataType)
		{
			FirstItem ().SetStringForType (str, dataType);
			ChangeCount++;
			return true;
		}

		public virtual bool SetDataForType (NSData data, string dataType)
		{
			FirstItem ().SetDataForType (data, dataType);
			ChangeCount++;
			return true;
		}

		public virtual string GetStringForType (string dataType) => items.Select (i => i.GetStringForType (dataType)).FirstOrDefault (s => s != null);

		public virtual NSData GetDataForType (string dataType) => items.Select (i => i.GetDataForType (dataType)).FirstOrDefault (d => d != null);
	}

	public interface INSPasteboardWriting
	{
	}

	public partial class NSPasteboardItem : NSObject, INSPasteboardWriting
	{
		readonly Dictionary<string, NSData> data = new Dictionary<string, NSData> ();
		readonly Dictionary<string, NSPasteboardItemDataProvider> providers = new Dictionary<string, NSPasteboardItemDataProvider> ();

		public NSPasteboardItem () { }

		public NSPasteboardItem (IntPtr handle) : base (handle) { }

		internal NSPasteboard Pasteboard { get; set; }

		internal IEnumerable<NSPasteboardItemDataProvider> Providers => providers.Values;

		internal void Declare (string type)
		{
			if (!data.ContainsKey (type))
				data [type] = null;
		}

		public virtual string [] Types => data.Keys.Union (providers.Keys).ToArray ();

		public virtual bool SetStringForType (string str, string type) => SetDataForType (str == null ? null : NSData.FromString (str), type);

		public virtual bool SetDataForType (NSData data, string type)
		{
			this.data [type] = data;
			return true;
		}

		public virtual bool SetDataProviderForTypes (NSPasteboardItemDataProvider dataProvider, string [] types)
		{
			foreach (var t in types ?? new string [0])
				providers [t] = dataProvider;
			return true;
		}

		/// <summary>The data of a type: asks the item's data provider for it the first time.</summary>
		public virtual NSData GetDataForType (string type)
		{
			if (type == null)
				return null;
			if ((!data.TryGetValue (type, out var d) || d == null) && providers.TryGetValue (type, out var provider)) {
				provider.ProvideDataForType (Pasteboard, this, type);
				data.TryGetValue (type, out d);
			}
			return d;
		}

		public virtual string GetStringForType (string type) => GetDataForType (type)?.ToString ();
	}

	public class NSPasteboardItemDataProvider : NSObject
	{
		public NSPasteboardItemDataProvider () { }

		public NSPasteboardItemDataProvider (IntPtr handle) : base (handle) { }

		public virtual void FinishedWithDataProvider (NSPasteboard pasteboard) { }

		public virtual void ProvideDataForType (NSPasteboard pasteboard, NSPasteboardItem item, string type) { }
	}

	public partial class NSWorkspace : NSObject
	{
		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace ();

		public virtual NSNotificationCenter NotificationCenter { get; } = new NSNotificationCenter ();

		/// <summary>Hands the URL on to xdg-open; false when that cannot be started.</summary>
		public virtual bool OpenUrl (NSUrl url) => url != null && XdgOpen (url.AbsoluteString);

		/// <summary>Hands the file on to xdg-open; false when the file is not there or xdg-open cannot be started.</summary>
		public virtual bool OpenFile (string fullPath) => (File.Exists (fullPath) || Directory.Exists (fullPath)) && XdgOpen (fullPath);

		public virtual bool OpenFile (string fullPath, string appName) => OpenFile (fullPath);

		static bool XdgOpen (string target)
		{
			try {
				var start = new ProcessStartInfo ("xdg-open") { UseShellExecute = false };
				start.Arguments = "\"" + target.Replace ("\\", "\\\\").Replace ("\"", "\\\"") + "\"";
				using (var p = Process.Start (start))
					return p != null;
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>The bundle of an installed application, found as Launch Services finds it: "name.app" in the
		/// user's Applications folder ($HOME/Applications), then in /Applications; null when it is in neither.</summary>
		public virtual string FullPathForApplication (string appName)
		{
			if (string.IsNullOrEmpty (appName))
				return null;
			var bundle = appName.EndsWith (".app", StringComparison.OrdinalIgnoreCase) ? appName : appName + ".app";
			return new [] { Path.Combine (Environment.GetEnvironmentVariable ("HOME") ?? "/", "Applications"), "/Applications" }
				.Select (folder => Path.Combine (folder, bundle)).FirstOrDefault (Directory.Exists);
		}

		public virtual NSImage IconForFile (string fullPath) => new NSImage (new CoreGraphics.CGSize (32, 32));

		public virtual NSImage IconForFileType (string fileType) => new NSImage (new CoreGraphics.CGSize (32, 32));

		/// <summary>The application that opens a file: none is known here.</summary>
		public virtual bool GetInfo (string fullPath, out string appName, out string fileType)
		{
			appName = null;
			fileType = Path.GetExtension (fullPath ?? string.Empty).TrimStart ('.');
			return false;
		}
	}

	public partial class NSRunningApplication : NSObject
	{
		public NSRunningApplication (IntPtr handle) : base (handle) { }

		NSRunningApplication () { }

		public static NSRunningApplication CurrentApplication { get; } = new NSRunningApplication {
			ProcessIdentifier = Process.GetCurrentProcess ().Id,
			BundleIdentifier = NSBundle.MainBundle?.BundleIdentifier,
		};

		public virtual int ProcessIdentifier { get; private set; }

		public virtual string BundleIdentifier { get; private set; }

		public virtual bool Active => this == CurrentApplication && NSApplication.SharedApplication.Active;

		/// <summary>The running applications of a bundle identifier: only this one runs here.</summary>
		public static NSRunningApplication [] GetRunningApplications (string bundleIdentifier)
		{
			return bundleIdentifier != null && bundleIdentifier == CurrentApplication.BundleIdentifier ? new [] { CurrentApplication } : new NSRunningApplication [0];
		}

		public virtual bool Activate (NSApplicationActivationOptions options)
		{
			if (this == CurrentApplication)
				NSApplication.SharedApplication.ActivateIgnoringOtherApps (true);
			return true;
		}

		public virtual bool Terminate ()
		{
			if (this == CurrentApplication) {
				NSApplication.SharedApplication.Terminate (this);
				return true;
			}
			return false;
		}
	}
}
