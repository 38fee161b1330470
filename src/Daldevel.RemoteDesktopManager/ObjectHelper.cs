using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public static class ObjectHelper
	{
		/// <summary>Binding options with no option set.</summary>
		public static NSDictionary NSDictionaryEmpty
		{
			get
			{
				return new NSDictionary();
			}
		}

		/// <summary>The null object of collections and bindings.</summary>
		public static NSObject NSNil
		{
			get
			{
				return NSNull.Null;
			}
		}

		public static CGRect NSZeroRect
		{
			get
			{
				return CGRect.Empty;
			}
		}

		/// <summary>Resizes the view with its superview in both directions.</summary>
		public static NSViewResizingMask NSViewResizingMaskFill
		{
			get
			{
				return NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			}
		}

		public static NSNumber ToNSNumber(int value)
		{
			return NSNumber.FromInt32(value);
		}
	}
}
