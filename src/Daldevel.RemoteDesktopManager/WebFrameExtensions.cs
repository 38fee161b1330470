using System;
using System.Collections.Generic;
using Foundation;
using WebKit;

namespace Daldevel.RemoteDesktopManager
{
	public static class WebFrameExtensions
	{
		/// <summary>
		/// True when <paramref name="frame"/> is this frame or one of the frames inside it.
		/// </summary>
		public static bool IsSameWebFrameOrChild(this WebFrame webFrame, WebFrame frame)
		{
			for (var current = frame; current != null; current = current.ParentFrame)
			{
				if (current == webFrame)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The elements of type <typeparamref name="T"/> of the frame's document and of the documents of the frames
		/// inside it, in document order.
		/// </summary>
		public static IEnumerable<T> GetAllElements<T>(this WebFrame webFrame) where T : DomElement
		{
			if (webFrame == null)
			{
				yield break;
			}

			var pending = new Stack<DomNode>();
			if (webFrame.DomDocument != null)
			{
				pending.Push(webFrame.DomDocument);
			}

			while (pending.Count > 0)
			{
				var node = pending.Pop();
				if (node is T element)
				{
					yield return element;
				}

				var children = node.ChildNodes;
				for (var i = children.Count - 1; i >= 0; i--)
				{
					pending.Push(children[i]);
				}
			}

			foreach (var childFrame in webFrame.ChildFrames)
			{
				foreach (var element in childFrame.GetAllElements<T>())
				{
					yield return element;
				}
			}
		}

		/// <summary>
		/// Clicks the element as the user would in the web view: the element takes the focus, then is clicked.
		/// </summary>
		public static void Click(this DomHtmlElement element, WebView webView)
		{
			if (webView != null && webView.Window != null)
			{
				webView.Window.MakeFirstResponder(webView);
			}

			element.Focus();
			element.Click();
		}
	}
}
