using System;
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
	}
}
