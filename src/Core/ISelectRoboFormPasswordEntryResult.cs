namespace Core
{
	public interface ISelectRoboFormPasswordEntryResult
	{
		bool Canceled { get; set; }

		bool Remember { get; set; }

		string Result { get; set; }
	}
}
