using System;
using System.Net;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class ModifiedSinceResponse
	{
		public HttpStatusCode StatusCode { get; set; }

		public DateTime LastModified { get; set; }

		public byte[] ByteArray { get; set; }

		/// <summary>The downloaded bytes as UTF-8 text; null when nothing was downloaded.</summary>
		public string Body => ByteArray == null ? null : Encoding.UTF8.GetString(ByteArray);
	}
}
