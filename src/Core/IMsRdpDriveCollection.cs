namespace Core
{
	/// <summary>The local drives the session may redirect.</summary>
	public interface IMsRdpDriveCollection
	{
		uint DriveCount { get; }

		IMsRdpDrive DriveByIndex(uint index);
	}
}
