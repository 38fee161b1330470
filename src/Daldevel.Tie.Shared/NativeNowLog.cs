/*
 * Exposes the native logging setup call, which takes a level and three raw pointers for filter,
 * path and file.
 */
using System.Runtime.InteropServices;

namespace Daldevel.Tie.Shared
{
    public static class NativeNowLog
    {
        [DllImport("libDaldevelWayk", EntryPoint = "NowLog_Init", CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowLog_Init(System.Int32 logLevel, System.IntPtr logFilter, System.IntPtr logPath, System.IntPtr logFile);
    }
}
