namespace Core
{
	/// <summary>The program started on connection.</summary>
	public interface IMsTscSecuredSettings
	{
		string StartProgram { get; set; }

		string WorkDir { get; set; }
	}
}
