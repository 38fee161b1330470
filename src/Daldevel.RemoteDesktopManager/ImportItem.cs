using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public class ImportItem : NSObject
	{
		private bool selected = true;

		public ImportItem(string group, string name, string host, Connection connection)
		{
			Group = group ?? string.Empty;
			Name = name ?? string.Empty;
			Host = host ?? string.Empty;
			Connection = connection;
		}

		[Export("group")]
		public string Group { get; private set; }

		[Export("name")]
		public string Name { get; private set; }

		[Export("host")]
		public string Host { get; private set; }

		public Connection Connection { get; private set; }

		[Export("selected")]
		public bool Selected
		{
			get { return selected; }
			set
			{
				WillChangeValue("selected");
				selected = value;
				DidChangeValue("selected");
			}
		}
	}
}
