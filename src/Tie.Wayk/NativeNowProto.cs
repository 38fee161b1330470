/*
 * Parses connection identifiers and protocol URLs in native code. NowUrlProtocol_Parse writes a
 * native handle through its ref argument, and the three getters and NowUrlProtocol_Free all take
 * that same handle. The getters turn the target id, password and invitation into managed strings.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowProto
    {
        [DllImport("libDaldevelWayk", EntryPoint = "NowProto_ParseId", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ParseId(String hostname);

        [DllImport("libDaldevelWayk", EntryPoint = "NowUrlProtocol_Parse", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean NowUrlProtocol_Parse(String url, ref IntPtr dst);

        [DllImport("libDaldevelWayk", EntryPoint = "NowUrlProtocol_GetTargetId", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr NowUrlProtocol_GetTargetIdPtr(IntPtr dst);

        /// <summary>
        /// Copies the native text into a new managed string with PtrToStringAnsi, which gives null
        /// when the native call returns a zero pointer; the native memory is not freed here.
        /// </summary>
        public static String NowUrlProtocol_GetTargetId(IntPtr dst)
        {
            return Marshal.PtrToStringAnsi(NowUrlProtocol_GetTargetIdPtr(dst));
        }

        [DllImport("libDaldevelWayk", EntryPoint = "NowUrlProtocol_GetPassword", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr NowUrlProtocol_GetPasswordPtr(IntPtr dst);

        public static String NowUrlProtocol_GetPassword(IntPtr dst)
        {
            return Marshal.PtrToStringAnsi(NowUrlProtocol_GetPasswordPtr(dst));
        }

        [DllImport("libDaldevelWayk", EntryPoint = "NowUrlProtocol_GetInvitation", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr NowUrlProtocol_GetInvitationPtr(IntPtr dst);

        public static String NowUrlProtocol_GetInvitation(IntPtr dst)
        {
            return Marshal.PtrToStringAnsi(NowUrlProtocol_GetInvitationPtr(dst));
        }

        [DllImport("libDaldevelWayk", EntryPoint = "NowUrlProtocol_Free", CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowUrlProtocol_Free(IntPtr dst);
    }
}
