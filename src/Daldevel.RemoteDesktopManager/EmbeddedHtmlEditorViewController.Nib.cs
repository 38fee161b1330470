using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedHtmlEditorViewController
	{
		/// <summary>The nib's Edit button, which edits the document's entry.</summary>
		public override void LoadView()
		{
			base.LoadView();

			View.AddSubview(new NSButton { Title = UIResources.butEdit, Action = new Selector("butEditClick:"), Target = this });
		}
	}
}
