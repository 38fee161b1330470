/*
 * Registers XmlDataSourceMasterKeyView with the Objective-C runtime and passes both native-handle
 * and coder construction straight to BaseView.
 */
using System;

using Foundation;
using AppKit;

using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("XmlDataSourceMasterKeyView")]
	public class XmlDataSourceMasterKeyView : BaseView
	{
        #region Constructors

		public XmlDataSourceMasterKeyView (IntPtr handle) : base (handle) { }

        /// <summary>
        /// Needed for creating the view from an archive.
        /// </summary>
        [Export("initWithCoder:")]
        public XmlDataSourceMasterKeyView(NSCoder coder) : base(coder) { }

		#endregion
	}
}
