using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public partial class UIService
	{
		/// <summary>The first tab opened on the entry; null when none is.</summary>
		public static IEmbeddedContainerView GetFirstEmbeddedContainerFromConnection(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			return EmbeddedViewManager.Children.FirstOrDefault(c => c.Connection != null && c.Connection.ID == connection.ID);
		}

		/// <summary>The first tab opened on the entry; null when none is.</summary>
		public static IEmbeddedContainerView FindEmbededViewFromConnection(Connection connection)
		{
			return GetFirstEmbeddedContainerFromConnection(connection);
		}

		/// <summary>Draws the state images (checked out, locked...) of the entry list again, after the states changed.</summary>
		public void RefreshStateImageSmallList()
		{
			var mainForm = MainForm.Instance;
			if (mainForm != null && mainForm.Navigation != null && mainForm.Navigation.View != null)
			{
				mainForm.Navigation.View.Refresh();
			}
		}
	}
}
