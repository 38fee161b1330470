using System;
using System.Collections.Generic;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>The private vault kept in a local file named after the data source it belongs to.</summary>
	[Serializable]
	public class PrivateVaultXmlConnectionDataSource : XmlConnectionDataSource
	{
		/// <summary>Gives the file its place in the data folder, by the ID of the source, when none is set.</summary>
		private void EnsureFileName()
		{
			if (string.IsNullOrEmpty(FileName))
			{
				FileName = Path.Combine(FileManager.DataSourceDefaultDirectory, "PrivateVault_" + ID.ToString("N") + FileManager.XmlExtensionDotted);
			}

			var folder = Path.GetDirectoryName(FileName);
			if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
		}

		protected override Connection[] LoadData()
		{
			EnsureFileName();
			return File.Exists(FileName) ? base.LoadData() : new Connection[0];
		}

		protected override bool SaveData(List<Connection> list)
		{
			EnsureFileName();
			return base.SaveData(list);
		}
	}
}
