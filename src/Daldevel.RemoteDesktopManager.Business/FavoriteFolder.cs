using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class FavoriteFolder : ICustomConnectionFolder
	{
		public FavoriteFolder()
		{
		}

		public FavoriteFolder(string name)
		{
			Name = name ?? string.Empty;
		}

		public string Name { get; set; } = string.Empty;

		[XmlArrayItem("ID")]
		public List<string> IDs { get; set; } = new List<string>();

		[XmlIgnore]
		public bool IsRoot
		{
			get { return string.IsNullOrEmpty(Name); }
		}
	}
}
