using System;

namespace Daldevel.FreeRDP
{
	public class OnConnectedEventArgs : EventArgs
	{
		public OnConnectedEventArgs(bool connected, int result, string message)
		{
			Connected = connected;
			Result = result;
			Message = message;
		}

		public bool Connected { get; private set; }

		/// <summary>0 when connected, else the FreeRDP connect error.</summary>
		public int Result { get; private set; }

		/// <summary>The text of the error, or of the success.</summary>
		public string Message { get; private set; }
	}
}
