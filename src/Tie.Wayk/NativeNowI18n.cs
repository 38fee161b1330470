/*
 * Binds native translation calls: get a translation object, initialise it, choose a language, and
 * look up a translated string for a key.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowI18n
    {
        [DllImport("libDaldevelWayk", EntryPoint = "NowI18n_Get", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Get(Boolean init);

        [DllImport("libDaldevelWayk", EntryPoint = "NowI18n_Init", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Init(IntPtr i18n);

        /// <summary>
        /// The key is passed as an ANSI string by default, and the result is a raw pointer that the
        /// caller must convert itself.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowT", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowT(String value);

        [DllImport("libDaldevelWayk", EntryPoint = "NowI18n_SetLanguage", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SetLanguage(IntPtr i18n, String language);
    }
}
