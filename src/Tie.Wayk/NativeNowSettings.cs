/*
 * Binds a native settings object. New builds it from an argc and argv pair, LoadFile reads a file
 * into it, and the getters and setters read or change the target host, port, credentials and
 * quality mode. The password and username getters copy the native text into managed strings, while
 * GetTargetHostname returns the raw pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowSettings
    {
        [DllImport("libDaldevelWayk", EntryPoint = "NowSettings_GetTargetHostname", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetTargetHostname(IntPtr settings);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSettings_GetTargetPassword", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetTargetPasswordNative(IntPtr settings);

        /// <summary>
        /// Returns null when the native call yields a zero pointer, because PtrToStringAnsi maps
        /// that case to null.
        /// </summary>
        public static String GetTargetPassword(IntPtr settings)
        {
            return Marshal.PtrToStringAnsi(GetTargetPasswordNative(settings));
        }

        [DllImport("libDaldevelWayk", EntryPoint = "NowSettings_GetTargetPort", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetTargetPort(IntPtr settings);

        /// <summary>
        /// argv marshals as an array of ANSI string pointers, so argc should match its length: the
        /// native side receives only a count and a pointer.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSettings_New", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr New(Int32 argc, String[] argv);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSettings_GetTargetUsername", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetTargetUsernameNative(IntPtr settings);

        public static String GetTargetUsername(IntPtr settings)
        {
            return Marshal.PtrToStringAnsi(GetTargetUsernameNative(settings));
        }

        [DllImport("libDaldevelWayk", EntryPoint = "NowSettings_SetQualityMode", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetQualityMode(IntPtr settings, Int32 mode);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSettings_SetTargetHostname", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetTargetHost(IntPtr settings, String host);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSettings_LoadFile", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 LoadFile(IntPtr settings, String filename);
    }
}
