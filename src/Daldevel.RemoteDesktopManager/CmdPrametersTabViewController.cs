using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CmdPrametersTabViewController")]
	public class CmdPrametersTabViewController : BaseSettingsViewController
	{
		public CmdPrametersTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public CmdPrametersTabViewController(NSCoder coder) : base(coder)
		{
		}

		public CmdPrametersTabViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor, "CmdPrametersTabView", NSBundle.MainBundle)
		{
		}

		/// <summary>The nib's boxes of the five parameters the command is given: those ticked are asked for when it opens.</summary>
		public override void LoadView()
		{
			base.LoadView();

			for (var i = 1; i <= 5; i++)
			{
				var box = new NSButton { Title = string.Format(UIResources.lblPromptForParameterX, i) };
				box.SetButtonType(NSButtonType.Switch);
				box.Bind("value", ConnectionModel, "Cmd.Parameter" + i + "DataType", ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(box);
			}
		}
	}
}
