/*
 * Wraps one native wait call that takes a sharee handle, a wait-all flag and a timeout in
 * milliseconds, and returns an unsigned status code.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowContext
    {
        [DllImport("libDaldevelWayk", EntryPoint = "NowContext_WaitForMultiple", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 WaitForMultipleObjects(IntPtr sharee, Boolean waitAll, Int32 milliseconds);
    }
}
