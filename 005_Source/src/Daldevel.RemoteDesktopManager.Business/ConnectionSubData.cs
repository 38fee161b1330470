// What an entry holds beside its stored (XML) form: the values its serialized copy loses (whether it is shown
// expanded, the template folder it was made from). An entry copied through its XML form (to take it out of its
// parent) gets them back with Restore; the parent link is not carried over.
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
