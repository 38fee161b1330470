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
