using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public class DefaultDataSourceInfoViewController : DataSourceInfoViewController
	{
		public DefaultDataSourceInfoViewController(BaseConnectionDataSource dataSource)
			: base(dataSource)
		{
		}

		public override void SetControlStates()
		{
			base.SetControlStates();
			DataSource = ConnectionManager.DataSource;
		}
	}
}
