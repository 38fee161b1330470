/*
 * Binds native remote input for a sharee. GetInput yields the handle, through which callers check
 * whether input is enabled, switch view-only mode, register cursor, mouse state and mouse position
 * callbacks, and free it. A separate helper maps a key code and flags to a virtual key code.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowInput
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 MouseCursorCallback(IntPtr ctx, IntPtr input, IntPtr cursor);

        [DllImport("libDaldevelWayk", EntryPoint = "NowInput_Free", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Free(IntPtr input);

        [DllImport("libDaldevelWayk", EntryPoint = "NowShared_GetInput", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetInput(IntPtr sharee);

        [DllImport("libDaldevelWayk", EntryPoint = "NowInput_IsEnabled", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean IsEnabled(IntPtr input);

        [DllImport("libDaldevelWayk", EntryPoint = "NowInput_RegisterCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean RegisterCallback(IntPtr auth, String name, Delegate function, IntPtr param);

        /// <summary>
        /// Binds the entry point NowInput_ToggleViewOnlyMode, and the call takes no mode argument.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowInput_ToggleViewOnlyMode", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetViewOnlyMode(IntPtr input);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 MouseStateCallback(IntPtr ctx, IntPtr input, Byte state);
        /// <summary>
        /// x and y arrive as 16-bit unsigned values from 0 to 65535, and flags as one byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 MousePositionCallback(IntPtr ctx, IntPtr input, Byte flags, UInt16 x, UInt16 y);

        [DllImport("libDaldevelWayk", EntryPoint = "NowTie_GetVirtualKeyCodeFromKeyCode", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 GetVirtualKeyCodeFromKeyCode(UInt32 keycode, UInt32 flags);
    }
}
