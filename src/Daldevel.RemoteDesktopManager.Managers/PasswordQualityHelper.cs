using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PasswordQualityHelper
	{
		/// <summary>Writes the forbidden passwords to their file, replacing the list it held.</summary>
		public static void SaveForbiddenPasswords(string[] passwords)
		{
			var fileName = FileManager.ForbiddenPasswordFileName;
			var directory = Path.GetDirectoryName(fileName);
			if (!string.IsNullOrEmpty(directory))
			{
				Directory.CreateDirectory(directory);
			}

			File.WriteAllLines(fileName, passwords ?? new string[0]);
		}
	}
}
