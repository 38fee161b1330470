namespace Core
{
	public interface ISelectPleasantPasswordServerEntry
	{
		bool Canceled { get; set; }

		string ID { get; set; }

		string Name { get; set; }
	}
}
