/*
 * Holds a collection view subclass that raises an event on repeated clicks, and the view class
 * used by the default entry settings screen.
 */
using System;
using Foundation;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DefaultSettingsCollection")]
    public class DefaultSettingsCollection : NSCollectionView
    {
        public DefaultSettingsCollection (IntPtr handle) : base (handle)
        {
            
        }

        public event EventHandler OnDoubleClick;

        /// <summary>
        /// The base handling runs first. Any ClickCount above one fires the event, so a triple
        /// click fires it too.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            if (theEvent.ClickCount > 1)
            {
                OnDoubleClick?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    [Register("DefaultEntrySettingsOptionsView")]
    public class DefaultEntrySettingsOptionsView : Client.BaseView
    {
        public DefaultEntrySettingsOptionsView (IntPtr handle) : base (handle) {}

        [Export("initWithCoder:")]
        public DefaultEntrySettingsOptionsView(Foundation.NSCoder coder) : base (coder) {}       
    }
}
