using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedViewLogFileViewController")]
	public class EmbeddedViewLogFileViewController : BaseEmbeddedViewController
	{
		private string logText = string.Empty;

		public EmbeddedViewLogFileViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedViewLogFileViewController()
			: base((EmbeddedConnectionResult)null, (string)null)
		{
		}

		/// <summary>The log file shown.</summary>
		public string FileName
		{
			get { return FileManager.LogFileName; }
		}

		[Export("LogText")]
		public string LogText
		{
			get { return logText; }
			private set
			{
				WillChangeValue("LogText");
				logText = value ?? string.Empty;
				DidChangeValue("LogText");
			}
		}

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			var result = base.Setup(connection, openConnectionMode);
			Text = Path.GetFileName(FileName);
			LoadLog();
			return result;
		}

		/// <summary>Reads the log file again.</summary>
		public void LoadLog()
		{
			LogText = File.Exists(FileName) ? Daldevel.Utils.FileUtils.ReadAllText(FileName) : string.Empty;
		}
	}
}
