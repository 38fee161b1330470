// IFileService: the service interface that FileService implements and callers reach through Kernel.FileService.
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
