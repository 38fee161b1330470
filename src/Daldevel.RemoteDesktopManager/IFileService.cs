using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager
{
	public interface IFileService : IService
	{
		List<string> RecordingDataDirectories { get; }
		string TempDirectory { get; }
		string GetDirectoryName(string path);
		string GetFileName(string path);
	}
}
