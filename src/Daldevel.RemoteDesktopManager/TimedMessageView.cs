/*
 * Exposes a BaseView subclass to Objective-C: the runtime wraps existing native objects through
 * the handle constructor and decodes archived instances through initWithCoder:.
 */
using Client;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    [Register("TimedMessageView")]
    public class TimedMessageView : BaseView
    {
        public TimedMessageView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TimedMessageView(NSCoder coder) : base(coder)
        {
        }
    }
}
