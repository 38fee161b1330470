using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PopoutTrayManager
	{
		/// <summary>The first tab that matches; null when none does.</summary>
		public static EmbeddedContainerView FindEmbeddedForm(Func<EmbeddedContainerView, bool> match)
		{
			return EmbeddedViewManager.Children.OfType<EmbeddedContainerView>().FirstOrDefault(match);
		}
	}
}
