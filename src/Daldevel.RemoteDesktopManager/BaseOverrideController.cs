using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>Whether the page's settings replace the entry's own.</summary>
	public class ConnectionOverrideModel : NSObject
	{
		private bool _shouldOverrideSettings;

		[Export("ShouldOverrideSettings")]
		public bool ShouldOverrideSettings
		{
			get
			{
				return _shouldOverrideSettings;
			}
			set
			{
				WillChangeValue("ShouldOverrideSettings");
				_shouldOverrideSettings = value;
				DidChangeValue("ShouldOverrideSettings");
			}
		}
	}

	[Register("BaseOverrideController")]
	public class BaseOverrideController : BaseViewController
	{
		public BaseOverrideController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BaseOverrideController(NSCoder coder)
			: base(coder)
		{
		}

		public BaseOverrideController(string nibName)
			: base(nibName)
		{
		}

		[Export("ConnectionOverrideModel")]
		public ConnectionOverrideModel ConnectionOverrideModel { get; set; } = new ConnectionOverrideModel();
	}
}
