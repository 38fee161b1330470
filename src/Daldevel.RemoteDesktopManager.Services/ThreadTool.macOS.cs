/*
 * Gives ThreadManager a macOS way to check for the main thread and to queue work on it through
 * Foundation.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ThreadTool : ThreadManager.IThreadTool
    {
        /// <summary>
        /// This NSObject exists only so that InvokeOnMainThread can be called on it.
        /// </summary>
        private readonly NSObject _instance = new NSObject();

        public bool IsMain => NSThread.IsMain;

        public void DoInvokeOnMainThread(Action action)
        {
            _instance.InvokeOnMainThread(action);
        }
    }
}
