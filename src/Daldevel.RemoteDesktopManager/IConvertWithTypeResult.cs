namespace Daldevel.RemoteDesktopManager
{
	public interface IConvertWithTypeResult
	{
		bool Canceled { get; set; }

		string SelectedDetailID { get; set; }

		Daldevel.RemoteDesktopManager.Business.ConnectionTypeDescriptor SelectedTypeDescriptor { get; set; }
	}
}
