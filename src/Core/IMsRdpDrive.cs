namespace Core
{
	/// <summary>A local drive the session may redirect.</summary>
	public interface IMsRdpDrive
	{
		string Name { get; }

		bool RedirectionState { get; set; }
	}
}
