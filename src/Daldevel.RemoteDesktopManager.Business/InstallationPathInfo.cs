using System;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class InstallationPathInfo
	{
		public InstallationPathInfo(string defaultPath, string executablePath, ConnectionType connectionType, string name, string[] searchFolders, string[] checkFileNames, string label, string downloadUrl, string processName, IImage smallImage, IImage largeImage)
		{
			DefaultPath = defaultPath ?? string.Empty;
			ExecutablePath = executablePath ?? string.Empty;
			ConnectionType = connectionType;
			Name = name;
			SearchFolders = searchFolders ?? new string[0];
			CheckFileNames = checkFileNames ?? new string[0];
			Label = label;
			DownloadUrl = downloadUrl ?? string.Empty;
			ProcessName = processName;
			SmallImage = smallImage;
			LargeImage = largeImage;
		}

		/// <summary>The folder to use when the program is found nowhere; empty: the first search folder.</summary>
		public string DefaultPath { get; private set; }

		/// <summary>The executable inside the program's bundle.</summary>
		public string ExecutablePath { get; private set; }

		public ConnectionType ConnectionType { get; private set; }

		public string Name { get; private set; }

		/// <summary>The folders that may hold the program.</summary>
		public string[] SearchFolders { get; private set; }

		/// <summary>The names (bundles) that show the program is in a folder, the usual one first.</summary>
		public string[] CheckFileNames { get; private set; }

		public string Label { get; private set; }

		public string DownloadUrl { get; private set; }

		public string ProcessName { get; private set; }

		public IImage SmallImage { get; private set; }

		public IImage LargeImage { get; private set; }
	}
}
