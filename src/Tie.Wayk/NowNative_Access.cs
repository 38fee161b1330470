/*
 * Binds native access control for a sharee. GetAccess yields a handle, and with it callers
 * register enable or failure callbacks, send a request for an id with a timeout, and ask whether
 * an id is enabled or can be enabled. GetReasonText maps an id and a reason to a raw text pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowAccess
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 AccessControlEnableCallback(IntPtr ctx, IntPtr access, UInt16 id);

        /// <summary>
        /// The delegate is marshaled to a function pointer only for this call. The caller must keep
        /// the delegate object referenced for as long as native code may invoke it, or the garbage
        /// collector can reclaim it.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowAccessControl_RegisterCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean RegisterCallback(IntPtr access, String name, Delegate function, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowShared_GetAccessControl", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetAccess(IntPtr sharee);

        [DllImport("libDaldevelWayk", EntryPoint = "NowAccessControl_SendRequest", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SendRequest(IntPtr access, UInt16 id, UInt16 timeout);

        [DllImport("libDaldevelWayk", EntryPoint = "NowAccessControl_IsEnabled", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean IsEnabled(IntPtr access, UInt16 id);

        [DllImport("libDaldevelWayk", EntryPoint = "NowAccessControl_CanEnable", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean CanEnable(IntPtr access, UInt16 id);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 AccessControlFailureCallback(IntPtr ctx, IntPtr access, UInt16 id, UInt16 reason);

        [DllImport("libDaldevelWayk", EntryPoint = "NowAccessControl_GetReasonText", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetReasonText(Int32 id, Int32 reason);
    }
}
