/*
 * Runs commands on a remote exec channel. Each launch call (Cmd, Run, Shell, Batch, PowerShell,
 * AppleScript, StartProcess and Execute) takes the channel, a session handle by reference and a
 * param pointer. Cancel takes the session back, and Stop acts on the channel as a whole. Results,
 * output and aborts come back through the three callback types registered with SetCallback, and
 * each callback receives the channel, the session and a param pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowExec
    {
        /// <summary>
        /// All three callbacks are Cdecl function pointers, and their delegates must stay
        /// referenced for as long as the native side may call them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 OnExecAbortCallback(IntPtr execChannel, IntPtr session, Int32 status, IntPtr param);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 OnExecResultCallback(IntPtr execChannel, IntPtr session, Int32 status, IntPtr param);

        /// <summary>
        /// output points at length bytes, and eof is a 4-byte native flag under default Boolean
        /// marshaling.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 OnOutputCallback(IntPtr execChannel, IntPtr session, IntPtr output, UInt32 length, Boolean eof, IntPtr param);

        /// <summary>
        /// session is passed by reference so the native call can write a session handle into the
        /// caller's variable, and String arguments go across as ANSI copies.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowExecChannel_Applescript", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 AppleScript(IntPtr channel, ref IntPtr session, String content, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowExecChannel_Batch", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Batch(IntPtr channel, ref IntPtr session, String content, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowExecChannel_Cancel", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Cancel(IntPtr channel, ref IntPtr session);

        [DllImport("libDaldevelWayk", EntryPoint = "NowExecChannel_Cmd", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Cmd(IntPtr channel, ref IntPtr session, String command, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowExecChannel_PowerShell", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 PowerShell(IntPtr channel, ref IntPtr session, String content, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowExecChannel_Run", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Run(IntPtr channel, ref IntPtr session, String command, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowTie_SetRemoteExecCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SetCallback(IntPtr channel, String name, Delegate function);

        /// <summary>
        /// Shell takes a second string, shell, beside the content, while the other launchers take
        /// only one.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowExecChannel_Shell", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Shell(IntPtr channel, ref IntPtr session, String content, String shell, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowExecChannel_Execute", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Execute(IntPtr channel, ref IntPtr session, IntPtr parameters, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowExecChannel_Process", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 StartProcess(IntPtr channel, ref IntPtr session, String filename, String parameters, String directory, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowExecChannel_Stop", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Stop(IntPtr channel);
    }
}
