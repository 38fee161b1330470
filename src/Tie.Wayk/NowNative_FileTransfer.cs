/*
 * Binds a native file transfer channel and its sessions. Create and Retry write a session handle
 * through a ref argument, and Suspend, Resume and Cancel act on a session. Sessions can be listed,
 * counted or found by a 16-bit id, and each session context reports its id, file name, file size
 * and transfer size. Events come back through twelve callback delegate types registered with
 * SetCallback.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowFileTransfer
    {
        /// <summary>
        /// The String return value is marshaled to native code as an ANSI string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate String FileTransferGetOutputCallback(IntPtr channel);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 FileTransferUpdateCallback(IntPtr channel, IntPtr session);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 FileTransferFinishCallback(IntPtr channel, IntPtr session);

        /// <summary>
        /// Every session-level callback receives the channel and session handles; the third
        /// pointer, where present, carries the abort, request or response data.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 FileTransferAbortCallback(IntPtr channel, IntPtr session, IntPtr abort);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 FileTransferCreateReqCallback(IntPtr channel, IntPtr session, IntPtr req);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 FileTransferSuspendReqCallback(IntPtr channel, IntPtr session, IntPtr req);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 FileTransferResumeReqCallback(IntPtr channel, IntPtr session, IntPtr req);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 FileTransferCancelReqCallback(IntPtr channel, IntPtr session, IntPtr req);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 FileTransferSuspendRspCallback(IntPtr channel, IntPtr session, IntPtr rsp);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 FileTransferResumeRspCallback(IntPtr channel, IntPtr session, IntPtr rsp);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 FileTransferRetryRspCallback(IntPtr channel, IntPtr session, IntPtr rsp);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 FileTransferCancelRspCallback(IntPtr channel, IntPtr session, IntPtr rsp);

        /// <summary>
        /// Cancel, Resume and Suspend take the session handle by value, unlike Create and Retry.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferChannel_Cancel", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Cancel(IntPtr channel, IntPtr session);

        /// <summary>
        /// Returns a channel pointer that the native side derives from the handle passed in.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "GetFileTransferChannel", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetFileTransferChannel(IntPtr channel);

        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferSessionContext_GetId", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt16 GetId(IntPtr session);

        /// <summary>
        /// Returns a raw pointer to the file name, so convert it with Marshal if a managed string
        /// is needed.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferSessionContext_GetFileName", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetFileName(IntPtr session);

        /// <summary>
        /// File size is a 64-bit value, while GetTransferSize below returns a 32-bit one whose
        /// range tops out at 2,147,483,647.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferSessionContext_GetFileSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int64 GetFileLength(IntPtr session);

        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransfer_GetSession", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetSession(IntPtr sessionContext);

        /// <summary>
        /// Looks up a session by the 16-bit id that GetId reports.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferChannel_GetSessionById", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetSessionById(IntPtr channel, UInt16 id);

        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransfer_GetSessions", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetSessions(IntPtr channel);

        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransfer_GetSessionCounts", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetSessionsCount(IntPtr channel);

        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferSessionContext_GetTransferSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetTransferSize(IntPtr session);

        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferChannel_Resume", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Resume(IntPtr channel, IntPtr session);

        /// <summary>
        /// Uses the same NowTie_SetCallback entry point as the clipboard bindings, and each
        /// delegate must stay referenced while it is registered.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowTie_SetCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SetCallback(IntPtr channel, String name, Delegate function);

        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferChannel_Start", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Start(IntPtr channel);

        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferChannel_Stop", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Stop(IntPtr channel);

        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferChannel_Suspend", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Suspend(IntPtr channel, IntPtr session);

        /// <summary>
        /// session is written back by reference. sessionId is passed as an Int32, while GetId
        /// reports ids as UInt16, so ids from 0 to 65535 carry over unchanged.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferChannel_Retry", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Retry(IntPtr NowPointer, ref IntPtr session, String filename, Int32 sessionId);

        /// <summary>
        /// Create returns a pointer and also writes a session handle into session by reference;
        /// filename goes across as an ANSI copy.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowFileTransferChannel_Create", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Create(IntPtr channel, ref IntPtr session, String filename);
    }
}
