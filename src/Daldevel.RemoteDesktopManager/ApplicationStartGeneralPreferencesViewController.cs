/*
 * Preferences page controller that loads the ApplicationStartGeneralPreferencesView view, shows
 * the system General preferences image as its icon, and sets a localized title.
 */
using AppKit;
using Client;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("ApplicationStartGeneralPreferencesViewController")]
    public class ApplicationStartGeneralPreferencesViewController : BasePreferencesViewController
	{

		[Export ("initWithCoder:")]
		public ApplicationStartGeneralPreferencesViewController (NSCoder coder) : base(coder)
		{
		}

        public ApplicationStartGeneralPreferencesViewController() : base("ApplicationStartGeneralPreferencesView")
		{
		}

        public override NSImage Icon
        {
            get
            {
                return NSImage.ImageNamed(AppkitConstants.NSImageNamePreferencesGeneral); 
            }
        }

        protected override void Initialize()
		{
            // The title is assigned before base initialization runs, so it is already in place for
            // that step.
            Title = Properties.UIResources.butApplicationStart;

		    base.Initialize();
        }
        /// <summary>
        /// Hides the base View with a typed cast, which throws InvalidCastException if the loaded
        /// view is another class.
        /// </summary>
        public new ApplicationStartGeneralPreferencesView View
        {
            get => (ApplicationStartGeneralPreferencesView)base.View;
        }

    }
}
