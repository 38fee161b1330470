/*
 * Registers an AppKit view class under the Objective-C name EmbeddedTodoView, so nibs and the
 * native runtime can create it.
 */
using System;
using Foundation;
using AppKit;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("EmbeddedTodoView")]
	public class EmbeddedTodoView : BaseView
	{
		/// <summary>
		/// Used when the runtime wraps an existing native view instance.
		/// </summary>
		public EmbeddedTodoView (nint handle) : base (handle)
		{
		}

        /// <summary>
        /// Called when the view is loaded from a nib archive.
        /// </summary>
        [Export ("initWithCoder:")]
        public EmbeddedTodoView (NSCoder coder) : base(coder)
        {            
        }
    }
}
