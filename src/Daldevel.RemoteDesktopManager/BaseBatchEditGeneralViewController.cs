using System;
using AppKit;
using Client;
using Client.Scaffolds;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public class BaseBatchEditGeneralViewController : BaseViewController
	{
		private ConnectionModel connectionOverride;

		public BaseBatchEditGeneralViewController(IntPtr handle) : base(handle)
		{
		}

		public BaseBatchEditGeneralViewController(NSCoder coder) : base(coder)
		{
		}

		public BaseBatchEditGeneralViewController(string nibName) : base(nibName, NSBundle.MainBundle)
		{
		}

		/// <summary>The model whose values the checked settings give to every entry of the batch.</summary>
		[Export("connectionOverride")]
		public ConnectionModel ConnectionOverride
		{
			get { return this.connectionOverride; }
			set
			{
				this.WillChangeValue("connectionOverride");
				this.connectionOverride = value;
				this.DidChangeValue("connectionOverride");
			}
		}

		/// <summary>Sets a check box property, telling the bindings.</summary>
		protected void SetOverride(ref bool field, bool value, string key)
		{
			this.WillChangeValue(key);
			field = value;
			this.DidChangeValue(key);
		}

		/// <summary>Adds a box bound to the key (an override flag of the page, or a value of connectionOverride).</summary>
		protected void AddBox(string title, string key)
		{
			var box = new NSButton { Title = title };
			box.SetButtonType(NSButtonType.Switch);
			box.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
			this.View.AddSubview(box);
		}

		/// <summary>Adds the control of a value of connectionOverride, bound to it.</summary>
		protected void AddControl(NSView control, string keyPath)
		{
			control.Bind("value", this, "connectionOverride." + keyPath, ObjectHelper.NSDictionaryEmpty);
			this.View.AddSubview(control);
		}

		/// <summary>Adds a popup of the values of connectionOverride's list, titled by their text, bound to the chosen one.</summary>
		protected void AddPopup(string values, string selected)
		{
			var popup = NibPopups.Popup(this, "connectionOverride." + values, this, "connectionOverride." + selected);
			this.View.AddSubview(popup);
		}
	}
}
