// One page of a tabbed editor whose pages are view controllers of different kinds.
namespace Client
{
	public class TabPage : TabPage<BaseViewController>
	{
		public TabPage(string label, BaseViewController viewController)
			: base(label, viewController)
		{
		}
	}
}
