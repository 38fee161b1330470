using System.Diagnostics;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISystemService : IService
	{
		string AssemblyVersion { get; }
		bool IsDevelopmentComputer { get; }
		bool IsSupportedOS { get; }
		string OSInfo { get; }
	}
}
