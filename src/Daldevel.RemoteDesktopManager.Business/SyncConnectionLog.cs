using System;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SyncConnectionLog
	{
		private readonly StringBuilder message = new StringBuilder();

		public string Message
		{
			get { return this.message.ToString(); }
		}

		public void AddMessage(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			if (this.message.Length > 0)
			{
				this.message.Append(Environment.NewLine);
			}

			this.message.Append(text);
		}
	}
}
