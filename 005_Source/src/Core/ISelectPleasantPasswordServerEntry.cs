// ISelectPleasantPasswordServerEntry: what the dialog behind UIService returns (SelectPleasantPasswordServerEntry in UIService implements it).
namespace Core
{
	public interface ISelectPleasantPasswordServerEntry
	{
		bool Canceled { get; set; }

		string ID { get; set; }

		string Name { get; set; }
	}
}
