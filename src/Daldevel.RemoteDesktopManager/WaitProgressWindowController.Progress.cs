using Core;

namespace Daldevel.RemoteDesktopManager
{
	public partial class WaitProgressWindowController
	{
		public string AdditionalStatus
		{
			get { return Detail; }
			set { Detail = value; }
		}

		public void IncrementProgress()
		{
			if (MaxProgress > 0 && Progress >= MaxProgress)
			{
				return;
			}

			Progress = Progress + 1;
		}
	}
}
