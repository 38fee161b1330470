using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public partial class AddConnectionViewController
	{
		/// <summary>How many times the chosen entries are to be added (the dialog's batch count); one by default.</summary>
		public int AddBatch { get; set; } = 1;

		/// <summary>New entries of the kinds chosen: each call gives fresh copies (new IDs), so that every batch adds its own entries.</summary>
		public Connection[] GetList()
		{
			return (CurrentConnections ?? new Connection[0]).Where(c => c != null).Select(c => c.Clone(false, true)).ToArray();
		}
	}
}
