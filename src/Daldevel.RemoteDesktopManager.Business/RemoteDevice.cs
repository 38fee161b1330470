using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class RemoteDevice
	{
		public RemoteKeyboard[] Keyboards { get; set; }

		public RemotePointingDevice[] PointingDevices { get; set; }

		public RemoteSimpleDevice[] SimpleDevice { get; set; }

		[Serializable]
		public class RemoteKeyboard
		{
			public string Name { get; set; }
		}

		[Serializable]
		public class RemotePointingDevice
		{
			public string Name { get; set; }
		}

		[Serializable]
		public class RemoteSimpleDevice
		{
			public string Name { get; set; }
		}
	}
}
