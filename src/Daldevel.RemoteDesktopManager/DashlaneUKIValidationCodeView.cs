/*
 * Registers a BaseView subclass under its own name, with the handle constructor the runtime uses
 * for existing native objects and the initWithCoder: constructor used when decoding.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DashlaneUKIValidationCodeView")]
    public class DashlaneUKIValidationCodeView : BaseView
    {
        #region Constructors

        public DashlaneUKIValidationCodeView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DashlaneUKIValidationCodeView(Foundation.NSCoder coder) : base(coder)
        {
        }

        #endregion
    }
}
