using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class CopyOptionsViewController
	{
		/// <summary>A box for each copy parameter, bound to the copy parameters (the sub connections' where there are some), and the preview's Close button.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var parameter in new (string Key, string Title)[] { ("ChangeID", UIResources.lblChangeID), ("IncludePasswordHistory", UIResources.lblIncludePasswordHistory), ("IncludeSubConnections", UIResources.lblIncludeSubConnections), ("ResolveVariables", UIResources.lblResolveVariables) })
			{
				var box = new NSButton { Title = parameter.Title };
				box.SetButtonType(NSButtonType.Switch);
				box.Bind("value", this, "copyParameters." + parameter.Key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(box);
				if (parameter.Key == "IncludeSubConnections")
				{
					box.Bind("enabled", this, "hasSubConnections", ObjectHelper.NSDictionaryEmpty);
				}
			}

			winPreview.ContentView = winPreview.ContentView ?? new NSView();
			winPreview.ContentView.AddSubview(new NSButton { Title = UIResources.butClose, Action = new ObjCRuntime.Selector("butClosePreviewWindowClick:"), Target = this });
		}
	}
}
