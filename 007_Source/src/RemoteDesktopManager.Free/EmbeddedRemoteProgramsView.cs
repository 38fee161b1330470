using System;
using Foundation;
using AppKit;
using Client;
using Client.Controls;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Controls;
using Daldevel.RemoteDesktopManager.Dialogs;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedRemoteProgramsView")]
	public class EmbeddedRemoteProgramsView : BaseView
	{

		public EmbeddedRemoteProgramsView(IntPtr handle) : base(handle)
		{ }

		[Export("initWithCoder:")]
		public EmbeddedRemoteProgramsView(NSCoder coder) : base(coder)
		{ }

		void ReleaseDesignerOutlets()
		{}

	}
}
