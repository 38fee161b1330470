namespace Core
{
	/// <summary>The settings of the client not reachable from scripts: drives and the connection bar text.</summary>
	public interface IMsRdpClientNonScriptable3
	{
		IMsRdpDriveCollection DriveCollection { get; }

		string ConnectionBarText { get; set; }
	}
}
