/*
 * Binds a native keyboard object. GetKeyboard calls NowKeyboard_New with no arguments, Input feeds
 * the handle an integer input, RegisterCallback attaches the toggle-key, key state, output and
 * toggle callbacks, and Free releases it.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowKeyboard
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 OnKeyboardGetToggleKeysCallback(IntPtr ctx, IntPtr keyboard);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 OnKeyboardKeyStateCallback(IntPtr ctx, IntPtr keyboard, Int32 key);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 OnKeyboardOuputCallback(IntPtr ctx, IntPtr keyboard, Int32 output);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 OnKeyboardToggleCallback(IntPtr ctx, IntPtr keyboard, Int32 toggle);

        /// <summary>
        /// Binds NowKeyboard_New, and the returned handle is the one that Input, RegisterCallback
        /// and Free take.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowKeyboard_New", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetKeyboard();

        [DllImport("libDaldevelWayk", EntryPoint = "NowKeyboard_Input", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Input(IntPtr keyboard, Int32 input);

        /// <summary>
        /// Keep each registered delegate referenced while the keyboard handle lives, since the
        /// native side holds only a function pointer.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowKeyboard_RegisterCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean RegisterCallback(IntPtr auth, String name, Delegate function, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowKeyboard_Free", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Free(IntPtr keyboard);
    }
}
