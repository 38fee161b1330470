using System;
using System.IO;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class FileManager
	{
		public const string ConnectionFileExtension = ".rdm";
		public const string XmlExtensionDotted = ".xml";

		private static string Ensure(string directory)
		{
			if (!Directory.Exists(directory))
				Directory.CreateDirectory(directory);

			return directory;
		}

		public static string ExecutablePath
		{
			get { return typeof(FileManager).Assembly.Location; }
		}

		public static string ApplicationDirectory
		{
			get { return Path.GetDirectoryName(ExecutablePath); }
		}

		public static string LocalApplicationDirectory
		{
			get
			{
				var config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
				if (string.IsNullOrEmpty(config))
					config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");

				return Ensure(Path.Combine(config, "RemoteDesktopManager"));
			}
		}

		public static string TempDirectory
		{
			get { return Ensure(Path.Combine(Path.GetTempPath(), "RemoteDesktopManager")) + Path.DirectorySeparatorChar; }
		}

		public static string CurrentOptionFileName
		{
			get { return Path.Combine(LocalApplicationDirectory, "RemoteDesktopManager.cfg"); }
		}

		public static string CurrentOptionExtensionFileName
		{
			get { return Path.Combine(LocalApplicationDirectory, "RemoteDesktopManager.Extension.cfg"); }
		}

		public static string CurrentOptionLayoutFileName
		{
			get { return Path.Combine(LocalApplicationDirectory, "RemoteDesktopManager.Layout.cfg"); }
		}

		public static string LogFileName
		{
			get { return Path.Combine(LocalApplicationDirectory, "RemoteDesktopManager.log"); }
		}

		public static string ConnectionLogFileName
		{
			get { return Path.Combine(LocalApplicationDirectory, "ConnectionLog.log"); }
		}

		public static string ForbiddenPasswordFileName
		{
			get { return Path.Combine(LocalApplicationDirectory, "ForbiddenPasswords.txt"); }
		}

		public static string DataSourceDefaultDirectory
		{
			get { return LocalApplicationDirectory; }
		}

		public static string CurrentDataSourceDirectory
		{
			get { return DataSourceDefaultDirectory; }
		}

		public static string CurrentDataSourceSessionLogsDirectory
		{
			get { return Ensure(Path.Combine(CurrentDataSourceDirectory, "SessionLogs")); }
		}

		public static string CurrentPlayListDirectory
		{
			get { return Ensure(Path.Combine(LocalApplicationDirectory, "PlayLists")); }
		}

		public static string ExtensionsDirectory
		{
			get { return Ensure(Path.Combine(LocalApplicationDirectory, "Extensions")); }
		}

		public static string CustomImagePath
		{
			get { return Ensure(Path.Combine(LocalApplicationDirectory, "CustomImages")); }
		}

		public static string CustomSvgImagePath
		{
			get { return Ensure(Path.Combine(LocalApplicationDirectory, "CustomSvgImages")); }
		}

		public static string GetDataSourceDirectory(object dataSource)
		{
			return CurrentDataSourceDirectory;
		}

		public static string GetFullPath(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return fileName;

			return Path.IsPathRooted(fileName) ? fileName : Path.Combine(CurrentDataSourceDirectory, fileName);
		}

		// Group paths are written with backslashes ("Folder\Sub\Name").
		public static string GetFileName(string path)
		{
			if (string.IsNullOrEmpty(path))
				return path;

			var index = path.LastIndexOfAny(new[] { '\\', '/' });
			return index < 0 ? path : path.Substring(index + 1);
		}

		public static string GetDirectoryName(string path)
		{
			if (string.IsNullOrEmpty(path))
				return string.Empty;

			var index = path.LastIndexOfAny(new[] { '\\', '/' });
			return index < 0 ? string.Empty : path.Substring(0, index);
		}

		public static string ReplaceInvalidChars(string name)
		{
			if (name == null)
				return null;

			var invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
			return new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
		}

		public static string EnsureConnectionFileExtension(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return fileName;

			return string.Equals(Path.GetExtension(fileName), ConnectionFileExtension, StringComparison.OrdinalIgnoreCase) ? fileName : fileName + ConnectionFileExtension;
		}
	}
}
