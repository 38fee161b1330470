using System;
using CoreGraphics;
using Daldevel.RemoteConnections;

namespace Daldevel.RemoteDesktopManager
{
	// A view that shows the frame buffer of a remote screen session (drawn with Core Graphics or OpenGL).
	public interface IRendererView : IDisposable
	{
		IMemoryBuffer MemoryBuffer { get; }

		/// <summary>Takes the buffer (width x height pixels of 4 bytes) to show; the previous one is released.</summary>
		void Initialize(IMemoryBuffer memoryBuffer, int newWidth, int newHeight);

		/// <summary>The session wrote new pixels in this part of the buffer.</summary>
		void RegionUpdated(CGRect rect);

		/// <summary>Resizes the view to the size of the remote screen (NSView.SetFrameSize for the views that implement it).</summary>
		void SetFrameSize(CGSize newSize);
	}
}
