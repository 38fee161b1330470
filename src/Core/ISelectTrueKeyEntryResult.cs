namespace Core
{
	public interface ISelectTrueKeyEntryResult
	{
		bool Canceled { get; set; }

		Daldevel.TrueKeyManagement.TrueKeyAccount SelectedAccount { get; set; }
	}
}
