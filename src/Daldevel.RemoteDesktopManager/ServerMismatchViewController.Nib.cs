using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ServerMismatchViewController
	{
		/// <summary>The nib's labels: the message naming the server, and the fingerprint of its key.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var key in new[] { "message", "fingerPrint" })
			{
				var label = NSTextField.CreateLabel(string.Empty);
				label.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(label);
			}
		}
	}
}
