/*
 * An empty registered Cocoa view with nib constructors only, extending BaseView without adding
 * outlets or behaviour.
 */
namespace Daldevel.RemoteDesktopManager
{
	using Client;
	using Foundation;

	[Register("EmbeddedProxyTunnelView")]
	public class EmbeddedProxyTunnelView : BaseView
	{
		#region Constructors

		public EmbeddedProxyTunnelView(System.IntPtr handle) : base(handle) { }

		[Export("initWithCoder:")]
		public EmbeddedProxyTunnelView(NSCoder coder) : base(coder) { }

		#endregion

		void ReleaseDesignerOutlets()
		{
		}
	}
}
