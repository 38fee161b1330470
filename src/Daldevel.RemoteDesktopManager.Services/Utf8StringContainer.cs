/*
 * Copies a managed string into unmanaged memory as null-terminated UTF-8 and owns that block until
 * Dispose frees it. Implicit conversions let a string stand in for a container and a container
 * stand in for an IntPtr.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class Utf8StringContainer : IDisposable
    {
        private IntPtr _handle;

        public Utf8StringContainer(string str)
        {
            // A null string gives a zero handle instead of a buffer, so Dispose has nothing to
            // free.
            if (str == null)
            {
                Handle = IntPtr.Zero;
            }
            else
            {
                var bytes = System.Text.Encoding.UTF8.GetBytes(str);
                // One extra byte holds the terminating zero. For example, "é" encodes to 2 bytes,
                // so 3 bytes are allocated and the zero is written at offset 2.
                Handle = System.Runtime.InteropServices.Marshal.AllocHGlobal(bytes.Length + 1);
                System.Runtime.InteropServices.Marshal.Copy(bytes, 0, Handle, bytes.Length);
                System.Runtime.InteropServices.Marshal.WriteByte(Handle+bytes.Length, 0);
            }
        }

        public IntPtr Handle
        {
            get { return _handle; }
            protected set { _handle = value; }
        }

        public static implicit operator IntPtr(Utf8StringContainer container)
        {
            return container == null ? IntPtr.Zero : container.Handle;
        }
        /// <summary>
        /// Each conversion allocates new unmanaged memory that stays allocated until the new
        /// container is disposed.
        /// </summary>
        public static implicit operator Utf8StringContainer(string str)
        {
            return new Utf8StringContainer(str);
        }

        public virtual void Dispose()
        {
            if(Handle != IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(Handle);
                // Resetting the handle turns a second Dispose into a no-op instead of a second
                // free.
                Handle = IntPtr.Zero;
            }
        }
    }
}
