using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ExecutionMode
	{
		Normal,
		AnonymousSession,
	}

	public class OpenedConnection
	{
		public Guid ConnectionID { get; set; }

		public string ID { get; set; }

		public string OpenedMode { get; set; }

		public DateTime StartTime { get; set; }

		public string Title { get; set; }

		/// <summary>The small image of the session's entry.</summary>
		public Core.Graphics.IImage Image { get; set; }
	}
}
