using AppKit;

namespace Client
{
	public class BaseSplitViewDelegate : NSSplitViewDelegate
	{
	}
}
