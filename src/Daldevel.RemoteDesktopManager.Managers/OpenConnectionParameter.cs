using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class OpenConnectionParameter
	{
		public OpenConnectionParameter()
			: this(OpenConnectionMode.Default)
		{
		}

		public OpenConnectionParameter(OpenConnectionMode mode)
		{
			Mode = mode;
			FocusApplication = true;
		}

		public OpenConnectionMode Mode { get; set; }

		public bool FocusApplication { get; set; }

		/// <summary>
		/// Ask before opening many entries at once.
		/// </summary>
		public bool WarnOnMultipleOpen { get; set; }

		/// <summary>
		/// The entry (a jump host) the session is opened through, or null.
		/// </summary>
		public Connection Jump { get; set; }

		public OpenConnectionParameter Clone()
		{
			return (OpenConnectionParameter)MemberwiseClone();
		}
	}
}
