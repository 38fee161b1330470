namespace Daldevel.RemoteDesktopManager
{
	public partial class ConnectionModelViewController
	{
		/// <summary>The entry shown is a data entry (credit card, secure note, wallet...).</summary>
		public bool IsDataEntrySelected
		{
			get { return IsConnectionSelected && ConnectionModel.Connection.ConnectionType == Business.ConnectionType.DataEntry; }
		}
	}
}
