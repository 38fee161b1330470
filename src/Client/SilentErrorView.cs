using System;
using Foundation;

namespace Client
{
    [Register ("SilentErrorView")]
    public class SilentErrorView : BaseView
    {
        /// <summary>
        /// Used by the runtime to wrap an existing native instance.
        /// </summary>
        public SilentErrorView (IntPtr handle) : base (handle) {}

        /// <summary>
        /// Exported so nib or storyboard decoding can create the view.
        /// </summary>
        [Export ("initWithCoder:")]
        public SilentErrorView (Foundation.NSCoder coder) : base (coder) {}
    }
}
