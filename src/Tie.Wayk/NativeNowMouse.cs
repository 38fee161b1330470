/*
 * Binds two native pixel helpers: one builds an alpha bitmap for a cursor from XOR and AND mask
 * buffers, and the other copies a width by height region between two buffers that each have their
 * own step.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowMouse
    {
        /// <summary>
        /// bmpData is passed by reference, so the native call can replace the pointer the caller
        /// holds.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowMouse_MakeAlphaFromCursor", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 MakeAlphaFromCursor(ref IntPtr bmpData, UInt16 width, UInt16 height, Boolean premultiplied, IntPtr pXorData, UInt32 pXorSize, IntPtr pAndData, UInt32 pAndSize, Int32 bpp);

        [DllImport("libDaldevelWayk", EntryPoint = "NowMouse_CopySwapRGB", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CopySwapRGB(
            IntPtr dstata,
            Int32 dstStep,
            Int32 width,
            Int32 height,
            IntPtr srcData,
            Int32 srcStep
        );
    }
}
