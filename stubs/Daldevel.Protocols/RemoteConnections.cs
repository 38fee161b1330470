// Stand-in for the maker's Daldevel.RemoteConnections: the frame buffer that a remote screen session (VNC, ARD) draws
// into and the renderer views read, a block of unmanaged memory given to the native client by its address.
using System;
using System.Runtime.InteropServices;

namespace Daldevel.RemoteConnections
{
	public interface IMemoryBuffer : IDisposable
	{
		/// <summary>The address of the first byte.</summary>
		IntPtr Handle { get; }

		/// <summary>The size in bytes.</summary>
		int Length { get; }

		/// <summary>Taken while the native client writes into the buffer or a view reads it.</summary>
		object Lock { get; }
	}

	public sealed class UnmanagedMemoryBuffer : IMemoryBuffer
	{
		private IntPtr handle;

		private UnmanagedMemoryBuffer(int length)
		{
			Length = length;
			handle = Marshal.AllocHGlobal(Math.Max(length, 1));
			var zero = new byte[4096];
			for (var offset = 0; offset < length; offset += zero.Length)
				Marshal.Copy(zero, 0, handle + offset, Math.Min(zero.Length, length - offset));
		}

		/// <summary>A new buffer of this many bytes, cleared.</summary>
		public static IMemoryBuffer NewInstance(int length)
		{
			return new UnmanagedMemoryBuffer(length);
		}

		public IntPtr Handle => handle;

		public int Length { get; }

		public object Lock { get; } = new object();

		public void Dispose()
		{
			lock (Lock)
			{
				if (handle != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(handle);
					handle = IntPtr.Zero;
				}
			}
			GC.SuppressFinalize(this);
		}

		~UnmanagedMemoryBuffer()
		{
			if (handle != IntPtr.Zero)
				Marshal.FreeHGlobal(handle);
		}
	}
}
