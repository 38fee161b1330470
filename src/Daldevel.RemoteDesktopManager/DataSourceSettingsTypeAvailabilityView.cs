/*
 * Registers a BaseView subclass with Objective-C so that nibs and storyboards can create it.
 */
using System;
using Client;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsTypeAvailabilityView")]
    public class DataSourceSettingsTypeAvailabilityView : BaseView
    {
        /// <summary>
        /// Used when the runtime wraps an existing native instance.
        /// </summary>
        public DataSourceSettingsTypeAvailabilityView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Nib or storyboard decoding enters here.
        /// </summary>
        [Export("initWithCoder:")]
        public DataSourceSettingsTypeAvailabilityView(NSCoder coder) : base(coder)
        {
        }

        void DisposeAccessor()
        {

        }
    }
}
