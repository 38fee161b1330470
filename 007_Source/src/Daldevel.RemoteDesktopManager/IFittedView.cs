// Marks a view that is sized to fit the pane that holds it (the dashboard's entry views) rather than kept at its nib size.
namespace Daldevel.RemoteDesktopManager
{
	public interface IFittedView
	{
	}
}
