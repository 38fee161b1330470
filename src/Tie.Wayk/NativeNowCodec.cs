/*
 * Binds native codec calls: fetch a codec handle from a sharee handle, give it a size, reset it,
 * and decode an encoded source buffer of srcSize bytes into a caller-owned destination buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowCodec
    {
        /// <summary>
        /// Boolean results in these bindings use default marshaling, which reads a 4-byte native
        /// value, so the native side must return an int-sized flag.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowCodec_Decode", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean Decode(IntPtr ctx, IntPtr dstData, UInt32 dstStep, Int32 x, Int32 y, Int32 width, Int32 height, IntPtr srcData, UInt32 srcSize, UInt16 codecId);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_GetCodec", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetCodec(IntPtr sharee);

        [DllImport("libDaldevelWayk", EntryPoint = "NowCodec_SetSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean SetSize(IntPtr input, UInt32 width, UInt32 height);

        [DllImport("libDaldevelWayk", EntryPoint = "NowCodec_Reset", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean Reset(IntPtr codec);
    }
}
