namespace Daldevel.RemoteDesktopManager
{
	public interface ITrackingService : IService
	{
		string CampaignRDMO { get; }
	}
}
