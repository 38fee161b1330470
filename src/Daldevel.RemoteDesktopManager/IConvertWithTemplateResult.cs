namespace Daldevel.RemoteDesktopManager
{
	public interface IConvertWithTemplateResult
	{
		bool AddTemplateSubConnections { get; set; }

		bool Canceled { get; set; }

		bool ClearCurrentSubConnections { get; set; }

		bool KeepCredentials { get; set; }

		bool KeepCustomImage { get; set; }

		bool KeepDescription { get; set; }

		bool KeepGroup { get; set; }

		bool KeepHost { get; set; }

		bool KeepInformation { get; set; }

		bool KeepVPN { get; set; }

		string TemplateID { get; set; }
	}
}
