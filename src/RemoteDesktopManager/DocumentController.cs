using Foundation;

namespace RemoteDesktopManager
{
	// The application's document controller: the first one created becomes the shared one (the start creates it
	// before the delegate so that tabs dragged out of the window find it). The stand-in has no NSDocumentController.
	[Register("DocumentController")]
	public class DocumentController : NSObject
	{
		public DocumentController()
		{
			if (SharedDocumentController == null)
				SharedDocumentController = this;
		}

		public static DocumentController SharedDocumentController { get; private set; }
	}
}
