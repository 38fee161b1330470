using Foundation;
using System;
using System.CodeDom.Compiler;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("PromptSharePasswordView")]
	public class PromptSharePasswordView : BaseView
	{
		public PromptSharePasswordView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public PromptSharePasswordView (NSCoder coder) : base (coder)
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
