using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConsultationForm")]
	public class ConsultationForm : BaseViewController
	{
		public ConsultationForm(IntPtr handle) : base(handle)
		{
		}

		public ConsultationForm() : base(nameof(ConsultationForm), NSBundle.MainBundle)
		{
			cbView.SelectedIndexChanged += (sender, e) => { WillChangeValue("SelectedView"); DidChangeValue("SelectedView"); };
			tbText.TextChanged += (sender, e) => { WillChangeValue("Value"); DidChangeValue("Value"); };
		}

		/// <summary>What can be viewed (password, user name...) and the one viewed.</summary>
		public readonly ChoiceList cbView = new ChoiceList();

		/// <summary>The value shown.</summary>
		public readonly TextHolder tbText = new TextHolder();

		/// <summary>The title of the dialog.</summary>
		public string Text
		{
			get { return Title; }
			set { Title = value; }
		}

		/// <summary>The popup of the views and the value shown.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var views = new NSPopUpButton();
			views.Bind("content", this, "Views", ObjectHelper.NSDictionaryEmpty);
			views.Bind("selectedIndex", this, "SelectedView", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(views);

			var value = new NSTextField { Editable = false };
			value.Bind("value", this, "Value", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(value);
		}

		[Export("Value")]
		public string Value
		{
			get { return tbText.Text; }
		}

		[Export("SelectedView")]
		public int SelectedView
		{
			get { return cbView.SelectedIndex; }
			set { cbView.SelectedIndex = value; }
		}

		[Export("Views")]
		public string[] Views
		{
			get { return cbView.Items.ToArray(); }
		}
	}
}
