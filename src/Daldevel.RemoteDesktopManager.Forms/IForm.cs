using AppKit;

namespace Daldevel.RemoteDesktopManager.Forms
{
	public interface IForm
	{
		/// <summary>
		/// The tabs (embedded views) shown in this window.
		/// </summary>
		IForm[] MdiChildren { get; }
	}

	/// <summary>
	/// A window of the Mac client: its controller.
	/// </summary>
	public interface IFormMac : IForm
	{
		NSWindowController ToForm();
	}
}
