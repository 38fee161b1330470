/*
 * Declares the managed bindings to the native libDaldevelWayk library that drive a sharee session:
 * creating it, registering callbacks, connecting, polling event handles, sending input, and
 * closing and freeing it. The delegate types describe the signatures of native-invoked callbacks,
 * and instances of them are handed to RegisterCallback, which the marshaller turns into function
 * pointers. The pointer returned by New is what the sharee parameter of the connect, input, state
 * and teardown functions receives. A few timer, transport and application helpers from the same
 * library are bound here too.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    /// <summary>
    /// Holds no state. Every member is either a callback delegate type or an extern bound to
    /// libDaldevelWayk with the Cdecl convention, so the stack layout matches the native exports.
    /// </summary>
    public static class NativeNowSharee
    {
        /// <summary>
        /// Cdecl on the delegate makes the generated function pointer match what the native side
        /// calls. The GC cannot see the native copy of such a pointer, so any delegate passed to
        /// RegisterCallback must stay referenced in managed code for as long as native code may
        /// invoke it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnAssociateInfoCallback(IntPtr ctx, IntPtr sharee, IntPtr info);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnAssociateResponseCallback(IntPtr ctx, IntPtr sharee, IntPtr response);

        /// <summary>
        /// For each call, the marshaller builds a managed string from the native char pointer
        /// passed as name.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnChannelCloseCallback(IntPtr channel, string name, int id, IntPtr iface);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnChannelOpenCallback(IntPtr channel, string name, int id, IntPtr iface);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnCloseCallback(IntPtr ctx, IntPtr sharer, int nstatus);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnSurfaceListRequestCallback(IntPtr ctx, IntPtr listReq);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnSurfaceListResponseCallback(IntPtr ctx, IntPtr listRsp);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnTerminatedCallback(IntPtr ctx, IntPtr sharee);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnUpdateCallback(IntPtr ctx, IntPtr graphics);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OnVerifyCertificateCallback(IntPtr iface, IntPtr cert, int result, int flags);

        /// <summary>
        /// The library name has no extension, so the runtime probes the platform-specific file
        /// names when it resolves it.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_CheckEventHandles", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CheckEventHandles(IntPtr sharee);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_Closing", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Closing(IntPtr sharee);

        /// <summary>
        /// No CharSet is given, so hostname is marshaled with the default ANSI setting. The timeout
        /// here is uint, while ConnectWithDenID and ConnectUrl take int, so values above
        /// int.MaxValue fit only this overload.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_Connect", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Connect(IntPtr sharee, string hostname, int port, uint timeout, IntPtr handle);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_ConnectWithDenID", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConnectWithDenID(IntPtr sharee, string targetId, int timeout, IntPtr handle);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_ConnectUrl", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConnectUrl(IntPtr sharee, string url, int timeout, IntPtr handle);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_Free", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Free(IntPtr sharee);

        /// <summary>
        /// handles is a raw pointer, so the caller owns the buffer and must size it for whatever
        /// the native side writes.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_GetEventHandles", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetEventHandles(IntPtr sharee, IntPtr handles);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_GetState", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetState(IntPtr sharee);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_GetStatus", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetStatus(IntPtr sharee);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_GetSurfaceHeight", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetSurfaceHeight(IntPtr surfaceManager);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_GetSurfaceWidth", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint GetSurfaceWidth(IntPtr surfaceManager);

        /// <summary>
        /// The settings pointer is passed through unchanged. The returned pointer is the handle
        /// that the sharee parameter of the functions in this class expects, Free included.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_New", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr New(IntPtr settings);

        /// <summary>
        /// A bool return is marshaled by default as a 4-byte Win32 BOOL. The Delegate argument
        /// becomes a function pointer, and param is passed through as an opaque pointer.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_RegisterCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool RegisterCallback(IntPtr sharee, string name, Delegate function, IntPtr param);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_SendAssociateRequest", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendAssociateRequest(IntPtr sharee, UInt16 flag, uint sessionId);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_SendKeyboardEvent", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendKeyboardEvent(IntPtr sharee, byte flag, UInt16 x);

        /// <summary>
        /// The byte array is passed as a pointer to its first element for the duration of the call.
        /// No length argument goes with it.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_SendUnicodeEvent", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendUnicodeEvent(IntPtr sharee, byte flag, byte[] x);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_SendMouseEvent", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendMouseEvent(IntPtr sharee, byte flag, int x, int y);

        /// <summary>
        /// EntryPoint binds the C# name SendMouseScrollEvent to the native export
        /// NowSharee_SendScrollEvent, so searches for one name will not find the other.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_SendScrollEvent", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendMouseScrollEvent(IntPtr sharee, byte flag, int x, int y);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_SendToggleEvent", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendToggleEvent(IntPtr sharee, byte flag, UInt16 x);

        /// <summary>
        /// The password is copied into a temporary native ANSI string for the call only, and the
        /// method returns nothing to signal failure.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_SetPassword", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetPassword(IntPtr sharee, string password);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_SetUsername", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetUsername(IntPtr sharee, string username);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_Start", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Start(IntPtr sharee);

        /// <summary>
        /// Close is a separate export from Closing. It takes a status value that has the same name
        /// as the nstatus argument of OnCloseCallback, and it returns void.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_Close", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Close(IntPtr sharee, int nstatus);

        /// <summary>
        /// The address is marshaled as an ANSI string. flags is passed through unchanged.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowTransport_IsAddress", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool NowTransport_IsAddress(string address, UInt32 flags);

        /// <summary>
        /// Unlike NowTimer_Start and NowTimer_GetTimeout, this takes the timer pointer by value and
        /// returns a new pointer.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowTimer_Create", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NowTimer_Create(IntPtr timer, UInt32 delay, UInt32 id);

        /// <summary>
        /// ref IntPtr passes the address of the caller's variable, so the native side receives a
        /// pointer to the timer pointer. The caller supplies currentTime, and the timer reads no
        /// clock of its own from managed code.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowTimer_Start", CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowTimer_Start(ref IntPtr timer, UInt64 currentTime);

        [DllImport("libDaldevelWayk", EntryPoint = "NowTimer_GetTimeout", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 NowTimer_GetTimeout(ref IntPtr timer, UInt64 currentTime);

        /// <summary>
        /// No handle is passed, so this call is not tied to any particular sharee instance.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowApp_Release", CallingConvention = CallingConvention.Cdecl)]
        public static extern void NowApp_Release();

        /// <summary>
        /// The result is an opaque native pointer; reading it requires Marshal helpers or a
        /// matching struct layout.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_GetCapabilities", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetCapabilities(IntPtr ctx);

        /// <summary>
        /// Despite the NowSharee prefix, this takes an iface pointer rather than the sharee handle.
        /// It sends a 16-bit code with byte flags.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_SendActionEvent", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendActionEvent(IntPtr iface, byte flags, UInt16 code);
    }
}
