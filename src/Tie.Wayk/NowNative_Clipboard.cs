/*
 * Controls a native clipboard channel: register a capture-start callback through SetCallback,
 * start and stop the channel, and free it.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowClipboard
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 ClipboardStartCaptureCallback(IntPtr iface);

        [DllImport("libDaldevelWayk", EntryPoint = "NowClipboardChannelEx_Free", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Free(IntPtr channel);

        /// <summary>
        /// Uses the same NowTie_SetCallback entry point as the file transfer bindings, and the
        /// delegate must stay referenced while it is registered.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowTie_SetCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetCallback(IntPtr channel, String name, Delegate function);

        /// <summary>
        /// Start returns a raw pointer rather than a status code.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowClipboardChannel_Start", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Start(IntPtr channel);

        [DllImport("libDaldevelWayk", EntryPoint = "NowClipboardChannel_Stop", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Stop(IntPtr channel);
    }
}
