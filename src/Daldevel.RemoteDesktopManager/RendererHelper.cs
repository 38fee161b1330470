using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	// The view that draws a remote screen, as the rendering engine chosen in the options asks.
	public static class RendererHelper
	{
		public static IRendererView GetRendererView(RenderingEngine engine)
		{
			switch (engine)
			{
				case RenderingEngine.OpenGL:
					return new OpenGLRendererView();
				default:
					return new CGRendererView();
			}
		}
	}
}
