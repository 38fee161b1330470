namespace Daldevel.RemoteDesktopManager.Business
{
	public class ConnectionSubData
	{
		private readonly bool expanded;
		private readonly Connection[] templateGroup;

		public ConnectionSubData(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			expanded = connection.Expanded;
			templateGroup = connection.TemplateGroup;
		}

		/// <summary>Gives the copy the values its XML form did not carry.</summary>
		public void Restore(Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			connection.Expanded = expanded;
			connection.TemplateGroup = templateGroup;
		}
	}
}
