using System;
using Client.Scaffolds;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionCryptocurrencyColdViewController")]
	public class ConnectionCryptocurrencyColdViewController : ConnectionModelViewController
	{
		public ConnectionCryptocurrencyColdViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionCryptocurrencyColdViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionCryptocurrencyColdViewController() : base("ConnectionCryptocurrencyColdView")
		{
		}

		/// <summary>Shows the entry of the model (none when null).</summary>
		public void LoadConnectionInControls(ConnectionModel connectionModel)
		{
			ConnectionModel = connectionModel;
		}
	}
}
