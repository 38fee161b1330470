using AppKit;
using Daldevel.RemoteDesktopManager.Forms;

namespace Client
{
	public partial class BaseWindowController : IFormMac
	{
		/// <summary>A secondary window holds no tabs.</summary>
		public virtual IForm[] MdiChildren
		{
			get { return new IForm[0]; }
		}

		public virtual NSWindowController ToForm()
		{
			return this;
		}
	}
}
