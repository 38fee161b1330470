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
        public static extern String NowUrlProtocol_GetTargetId(IntPtr dst);

        [DllImport("libDaldevelWayk", EntryPoint = "NowUrlProtocol_GetPassword", CallingConvention = CallingConvention.Cdecl)]
        public static extern String NowUrlProtocol_GetPassword(IntPtr dst);

        [DllImport("libDaldevelWayk", EntryPoint = "NowUrlProtocol_GetInvitation", CallingConvention = CallingConvention.Cdecl)]
        public static extern String NowUrlProtocol_GetInvitation(IntPtr dst);

        [DllImport("libDaldevelWayk", EntryPoint = "NowUrlProtocol_Free", CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowUrlProtocol_Free(IntPtr dst);
    }
}
