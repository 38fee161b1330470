using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class JumpCommandConnection
	{
		public Guid ID { get; set; } = Guid.NewGuid();
	}
}
