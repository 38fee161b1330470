/*
 * Binds native Pfp calls: read the question from a Pfp handle, set its answer, set a friendly name
 * and text, and register the answer-challenge and challenge callbacks.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowPfp
    {
        /// <summary>
        /// question arrives as a managed copy of an ANSI string, while answer stays a raw pointer
        /// and maxAnswer is a separate Int32.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Boolean OnPfpAnswerChallengeCallback(IntPtr context, String question, IntPtr answer, Int32 maxAnswer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Boolean OnPfpChallengeCallback(IntPtr context, IntPtr pfp, IntPtr challenge);

        /// <summary>
        /// Returns a raw pointer to the question text, so convert it with Marshal before use.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowPfp_GetQuestion", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetQuestion(IntPtr pfp);

        [DllImport("libDaldevelWayk", EntryPoint = "NowPfp_RegisterCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean RegisterCallback(IntPtr auth, String name, Delegate function, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowPfp_SetAnswer", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetAnswer(IntPtr pfp, String answer);

        [DllImport("libDaldevelWayk", EntryPoint = "NowPfp_SetFriendlyName", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetFriendlyName(IntPtr auth, String name);

        [DllImport("libDaldevelWayk", EntryPoint = "NowPfp_SetFriendlyText", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetFriendlyText(IntPtr auth, String text);
    }
}
