// ITrackingService: the service interface that TrackingService implements and callers reach through Kernel.TrackingService.
namespace Daldevel.RemoteDesktopManager
{
	public interface ITrackingService : IService
	{
		string CampaignRDMO { get; }
	}
}
