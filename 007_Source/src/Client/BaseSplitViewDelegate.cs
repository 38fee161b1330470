// BaseSplitViewDelegate: the base of the split-view delegates of the client's panes; a pane's delegate overrides what
// it decides (which side keeps its size when the window is resized).
using AppKit;

namespace Client
{
	public class BaseSplitViewDelegate : NSSplitViewDelegate
	{
	}
}
