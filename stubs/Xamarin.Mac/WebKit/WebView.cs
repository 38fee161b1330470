// Stands in for the macOS framework (WebKit, the legacy WebView): a web view that loads nothing. It keeps the URL or
// HTML it was asked to load and tells its frame-load delegate that the load started and finished; the document is empty.
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;

namespace WebKit
{
	public enum WebNavigationType : long { LinkClicked = 0, FormSubmitted = 1, BackForward = 2, Reload = 3, FormResubmitted = 4, Other = 5 }

	public delegate NSMenuItem [] WebViewGetContextMenuItems (WebView sender, NSDictionary forElement, NSMenuItem [] defaultMenuItems);

	public partial class WebView : NSView
	{
		readonly List<NSUrl> history = new List<NSUrl> ();
		int current = -1;

		public WebView () { MainFrame = new WebFrame (this); }

		public WebView (CGRect frame, string frameName, string groupName) : base (frame) { MainFrame = new WebFrame (this); }

		public WebView (NSCoder coder) : base (coder) { MainFrame = new WebFrame (this); }

		public WebView (IntPtr handle) : base (handle) { MainFrame = new WebFrame (this); }

		public virtual WebFrame MainFrame { get; }

		public virtual DomDocument MainFrameDocument => MainFrame.DomDocument;

		public virtual string MainFrameUrl {
			get => MainFrame.Url?.AbsoluteString;
			set => MainFrame.LoadRequest (new NSUrlRequest (new NSUrl (value)));
		}

		public virtual string CustomUserAgent { get; set; }

		public virtual WebPreferences Preferences { get; set; } = new WebPreferences ();

		public virtual WebFrameLoadDelegate FrameLoadDelegate { get; set; }

		public virtual WebPolicyDelegate PolicyDelegate { get; set; }

		public virtual WebUIDelegate UIDelegate { get; set; }

		public virtual WebResourceLoadDelegate ResourceLoadDelegate { get; set; }

		public virtual WebViewGetContextMenuItems UIGetContextMenuItems { get; set; }

		public virtual bool IsLoading { get; internal set; }

		public virtual bool CanGoBack () => current > 0;

		public virtual bool CanGoForward () => current >= 0 && current < history.Count - 1;

		public virtual bool GoBack ()
		{
			if (!CanGoBack ())
				return false;
			MainFrame.Load (history [--current]);
			return true;
		}

		public virtual bool GoForward ()
		{
			if (!CanGoForward ())
				return false;
			MainFrame.Load (history [++current]);
			return true;
		}

		public virtual void Reload (NSObject sender)
		{
			if (MainFrame.Url != null)
				MainFrame.Load (MainFrame.Url);
		}

		public virtual void StopLoading (NSObject sender) => IsLoading = false;

		public virtual void Close () => StopLoading (this);

		public static void DecideUse (NSObject decisionToken) => WebPolicyDelegate.DecideUse (decisionToken);

		public static void DecideIgnore (NSObject decisionToken) => WebPolicyDelegate.DecideIgnore (decisionToken);

		public static void DecideDownload (NSObject decisionToken) => WebPolicyDelegate.DecideDownload (decisionToken);

		internal void Visited (NSUrl url)
		{
			if (current >= 0 && current < history.Count && history [current] == url)
				return;
			history.RemoveRange (current + 1, history.Count - current - 1);
			history.Add (url);
			current = history.Count - 1;
		}
	}

	public partial class WebFrame : NSObject
	{
		readonly WebView webView;

		internal WebFrame (WebView webView)
		{
			this.webView = webView;
			FrameView = new WebFrameView ();
		}

		public WebFrame (IntPtr handle) : base (handle) { }

		public virtual WebView WebView => webView;

		public virtual string Name => string.Empty;

		public virtual WebFrame ParentFrame => null;

		public virtual WebFrame [] ChildFrames => new WebFrame [0];

		public virtual WebFrameView FrameView { get; }

		public virtual DomDocument DomDocument { get; private set; } = new DomDocument ();

		/// <summary>What the frame loaded last: the HTML given, or a local file's bytes; null before any load.</summary>
		public virtual WebDataSource DataSource { get; private set; }

		internal NSUrl Url { get; private set; }

		/// <summary>The HTML loaded last, kept as it was given.</summary>
		public string Html { get; private set; }

		public virtual void LoadRequest (NSUrlRequest request) => Load (request?.Url);

		public virtual void LoadHtmlString (string str, NSUrl baseUrl)
		{
			Html = str;
			Load (baseUrl, false);
		}

		public virtual void LoadHtmlString (NSString str, NSUrl baseUrl) => LoadHtmlString (str?.ToString (), baseUrl);

		public virtual void StopLoading () => webView.IsLoading = false;

		public virtual void Reload () => Load (Url);

		internal void Load (NSUrl url, bool visit = true)
		{
			Url = url;
			DomDocument = new DomDocument ();
			var data = visit ? NSData.FromUrl (url) : NSData.FromString (Html ?? string.Empty);
			DataSource = new WebDataSource (this, new NSUrlRequest (url), data ?? NSData.FromString (string.Empty));
			if (visit && url != null)
				webView?.Visited (url);
			if (webView == null)
				return;
			webView.IsLoading = true;
			webView.FrameLoadDelegate?.StartedProvisionalLoad (webView, this);
			webView.IsLoading = false;
			webView.FrameLoadDelegate?.FinishedLoad (webView, this);
		}
	}

	public partial class WebFrameView : NSView
	{
		public virtual NSView DocumentView { get; } = new NSView ();
	}

	public partial class WebPreferences : NSObject
	{
		public virtual bool JavaScriptEnabled { get; set; } = true;

		public virtual bool PlugInsEnabled { get; set; }

		public virtual bool JavaEnabled { get; set; }
	}

	public partial class WebDataSource : NSObject
	{
		internal WebDataSource (WebFrame frame, NSUrlRequest request, NSData data)
		{
			WebFrame = frame;
			Request = request;
			Data = data;
		}

		public WebDataSource (IntPtr handle) : base (handle) { }

		public virtual NSUrlRequest Request { get; }

		public virtual WebFrame WebFrame { get; }

		public virtual NSData Data { get; }
	}

	public class WebFrameLoadDelegate : NSObject
	{
		public virtual void StartedProvisionalLoad (WebView sender, WebFrame forFrame) { }

		public virtual void FinishedLoad (WebView sender, WebFrame forFrame) { }

		public virtual void FailedProvisionalLoad (WebView sender, NSError error, WebFrame forFrame) { }

		public virtual void FailedLoadWithError (WebView sender, NSError error, WebFrame forFrame) { }
	}

	public class WebPolicyDelegate : NSObject
	{
		/// <summary>Keys of the action information handed to DecidePolicyForNavigation.</summary>
		public static NSString WebActionNavigationTypeKey { get; } = new NSString ("WebActionNavigationTypeKey");

		public static NSString WebActionOriginalUrlKey { get; } = new NSString ("WebActionOriginalURLKey");
		public virtual void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
		{
			DecideUse (decisionToken);
		}

		public static void DecideUse (NSObject decisionToken) { }

		public static void DecideIgnore (NSObject decisionToken) { }

		public static void DecideDownload (NSObject decisionToken) { }
	}

	public class WebUIDelegate : NSObject
	{
		public virtual void UIRunJavaScriptAlertPanel (WebView sender, string message) { }

		public virtual void UIRunJavaScriptAlertPanelMessage (WebView sender, string withMessage, WebFrame initiatedByFrame) { }

		public virtual bool UIRunJavaScriptConfirmPanel (WebView sender, string message) => false;

		public virtual bool UIRunJavaScriptConfirmationPanel (WebView sender, string withMessage, WebFrame initiatedByFrame) => false;

		public virtual string UIRunJavaScriptTextInputPanel (WebView sender, string prompt, string defaultText) => null;

		public virtual string UIRunJavaScriptTextInputPanelWithFrame (WebView sender, string prompt, string defaultText, WebFrame initiatedByFrame) => null;
	}

	public class WebResourceLoadDelegate : NSObject
	{
		public virtual NSUrlRequest OnSendRequest (WebView sender, NSObject identifier, NSUrlRequest request, NSUrlResponse redirectResponse, WebDataSource dataSource) => request;
	}

	// The document object model: an empty document (nothing is parsed).

	public partial class DomObject : NSObject
	{
	}

	public partial class DomNode : DomObject
	{
		public virtual DomNode ParentNode { get; internal set; }

		public virtual string NodeName => string.Empty;

		public virtual string LocalName => NodeName;

		public virtual string NodeValue { get; set; }

		public virtual DomNodeList ChildNodes { get; } = new DomNodeList ();
	}

	public partial class DomNodeList : DomObject
	{
		readonly List<DomNode> nodes = new List<DomNode> ();

		public virtual int Count => nodes.Count;

		public virtual DomNode this [int index] => nodes [index];

		public virtual DomNode GetItem (int index) => index >= 0 && index < nodes.Count ? nodes [index] : null;
	}

	public partial class DomDocument : DomNode
	{
		public virtual string Title { get; set; } = string.Empty;

		public virtual DomNodeList GetElementsByTagName (string tagname) => new DomNodeList ();
	}

	public partial class DomElement : DomNode
	{
		readonly Dictionary<string, string> attributes = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);

		public virtual string TagName => string.Empty;

		public virtual string GetAttribute (string name) => name != null && attributes.TryGetValue (name, out var v) ? v : string.Empty;

		public virtual void SetAttribute (string name, string value) => attributes [name] = value;

		public virtual DomNodeList GetElementsByTagName (string name) => new DomNodeList ();

		public virtual void Focus () { }
	}

	public partial class DomHtmlElement : DomElement
	{
		public virtual string IdName { get; set; } = string.Empty;

		public virtual string InnerText { get; set; } = string.Empty;

		public virtual void Click () { }
	}

	public partial class DomHtmlInputElement : DomHtmlElement
	{
		public virtual string Name { get; set; } = string.Empty;

		public virtual string Value { get; set; } = string.Empty;

		public virtual string Type { get; set; } = "text";

		public virtual DomHtmlFormElement Form { get; internal set; }
	}

	public partial class DomHtmlFormElement : DomHtmlElement
	{
		public virtual string Name { get; set; } = string.Empty;

		public virtual void Submit () { }

		public virtual void Reset () { }
	}
}
