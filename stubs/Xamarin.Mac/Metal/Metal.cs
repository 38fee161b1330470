// Stands in for the macOS framework (Metal): this host has no Metal device, so MTLDevice.SystemDefault is null
// (callers check it) and the types below only carry their values.
using System;
using System.Runtime.InteropServices;
using Foundation;
using ObjCRuntime;

namespace Metal
{
	public enum MTLPixelFormat : ulong { Invalid = 0, RGBA8Unorm = 70, BGRA8Unorm = 80 }

	public enum MTLVertexFormat : ulong { Invalid = 0, Float = 28, Float2 = 29, Float3 = 30, Float4 = 31 }

	public enum MTLVertexStepFunction : ulong { Constant = 0, PerVertex = 1, PerInstance = 2 }

	public enum MTLPrimitiveType : ulong { Point = 0, Line = 1, LineStrip = 2, Triangle = 3, TriangleStrip = 4 }

	[Flags]
	public enum MTLResourceOptions : ulong { CpuCacheModeDefault = 0, CpuCacheModeWriteCombined = 1, StorageModeShared = 0, StorageModeManaged = 16, StorageModePrivate = 32 }

	[Flags]
	public enum MTLTextureUsage : ulong { Unknown = 0, ShaderRead = 1, ShaderWrite = 2, RenderTarget = 4 }

	public struct MTLOrigin
	{
		public nint X, Y, Z;

		public MTLOrigin (nint x, nint y, nint z) { X = x; Y = y; Z = z; }
	}

	public struct MTLSize
	{
		public nint Width, Height, Depth;

		public MTLSize (nint width, nint height, nint depth) { Width = width; Height = height; Depth = depth; }
	}

	public struct MTLRegion
	{
		public MTLOrigin Origin;
		public MTLSize Size;

		public MTLRegion (MTLOrigin origin, MTLSize size) { Origin = origin; Size = size; }
	}

	public struct MTLClearColor
	{
		public double Red, Green, Blue, Alpha;

		public MTLClearColor (double red, double green, double blue, double alpha) { Red = red; Green = green; Blue = blue; Alpha = alpha; }
	}

	public struct MTLViewport
	{
		public double OriginX, OriginY, Width, Height, ZNear, ZFar;
	}

	public interface IMTLResource : INativeObject, IDisposable { string Label { get; set; } }

	public interface IMTLFunction : INativeObject, IDisposable { string Name { get; } }

	public interface IMTLLibrary : INativeObject, IDisposable { IMTLFunction CreateFunction (string functionName); }

	public interface IMTLBuffer : IMTLResource { IntPtr Contents { get; } nuint Length { get; } }

	public interface IMTLTexture : IMTLResource
	{
		nuint Width { get; }
		nuint Height { get; }
		void ReplaceRegion (MTLRegion region, nuint level, IntPtr pixelBytes, nuint bytesPerRow);
	}

	public interface IMTLRenderPipelineState : INativeObject, IDisposable { }

	public interface IMTLDrawable : INativeObject, IDisposable { }

	public interface IMTLRenderCommandEncoder : INativeObject, IDisposable
	{
		string Label { get; set; }
		void SetViewport (MTLViewport viewport);
		void SetRenderPipelineState (IMTLRenderPipelineState pipelineState);
		void SetVertexBuffer (IMTLBuffer buffer, nuint offset, nuint index);
		void SetFragmentTexture (IMTLTexture texture, nuint index);
		void DrawPrimitives (MTLPrimitiveType primitiveType, nuint vertexStart, nuint vertexCount);
		void EndEncoding ();
	}

	public interface IMTLCommandBuffer : INativeObject, IDisposable
	{
		string Label { get; set; }
		IMTLRenderCommandEncoder CreateRenderCommandEncoder (MTLRenderPassDescriptor renderPassDescriptor);
		void PresentDrawable (IMTLDrawable drawable);
		void Commit ();
	}

	public interface IMTLCommandQueue : INativeObject, IDisposable { IMTLCommandBuffer CommandBuffer (); }

	public interface IMTLDevice : INativeObject, IDisposable
	{
		string Name { get; }
		IMTLCommandQueue CreateCommandQueue ();
		IMTLLibrary CreateDefaultLibrary ();
		IMTLBuffer CreateBuffer (nuint length, MTLResourceOptions options);
		IMTLBuffer CreateBuffer (IntPtr pointer, nuint length, MTLResourceOptions options);
		IMTLTexture CreateTexture (MTLTextureDescriptor descriptor);
		IMTLRenderPipelineState CreateRenderPipelineState (MTLRenderPipelineDescriptor descriptor, out NSError error);
	}

	public static class MTLDevice
	{
		/// <summary>The system's Metal device: none on this host.</summary>
		public static IMTLDevice SystemDefault => null;
	}

	public static class MTLDevice_Extensions
	{
		public static IMTLBuffer CreateBuffer<T> (this IMTLDevice This, T [] data, MTLResourceOptions options) where T : struct
		{
			var handle = GCHandle.Alloc (data, GCHandleType.Pinned);
			try {
				return This.CreateBuffer (handle.AddrOfPinnedObject (), (nuint) (data.Length * Marshal.SizeOf<T> ()), options);
			} finally {
				handle.Free ();
			}
		}
	}

	public class MTLTextureDescriptor : NSObject
	{
		public MTLPixelFormat PixelFormat { get; set; }
		public nuint Width { get; set; }
		public nuint Height { get; set; }
		public nuint Depth { get; set; } = 1;
		public MTLTextureUsage Usage { get; set; } = MTLTextureUsage.ShaderRead;
	}

	public class MTLVertexAttributeDescriptor : NSObject
	{
		public MTLVertexFormat Format { get; set; }
		public nuint Offset { get; set; }
		public nuint BufferIndex { get; set; }
	}

	public class MTLVertexBufferLayoutDescriptor : NSObject
	{
		public nuint Stride { get; set; }
		public MTLVertexStepFunction StepFunction { get; set; } = MTLVertexStepFunction.PerVertex;
		public nuint StepRate { get; set; } = 1;
	}

	/// <summary>An array of descriptors that makes each entry on first use, as Metal's.</summary>
	public class DescriptorArray<T> : NSObject where T : NSObject, new()
	{
		readonly System.Collections.Generic.Dictionary<nuint, T> items = new System.Collections.Generic.Dictionary<nuint, T> ();

		public T this [nuint index] {
			get {
				if (!items.TryGetValue (index, out var d))
					items [index] = d = new T ();
				return d;
			}
			set => items [index] = value;
		}
	}

	public class MTLVertexAttributeDescriptorArray : DescriptorArray<MTLVertexAttributeDescriptor> { }

	public class MTLVertexBufferLayoutDescriptorArray : DescriptorArray<MTLVertexBufferLayoutDescriptor> { }

	public class MTLVertexDescriptor : NSObject
	{
		public MTLVertexAttributeDescriptorArray Attributes { get; } = new MTLVertexAttributeDescriptorArray ();
		public MTLVertexBufferLayoutDescriptorArray Layouts { get; } = new MTLVertexBufferLayoutDescriptorArray ();
	}

	public class MTLRenderPipelineColorAttachmentDescriptor : NSObject
	{
		public MTLPixelFormat PixelFormat { get; set; }
	}

	public class MTLRenderPipelineColorAttachmentDescriptorArray : DescriptorArray<MTLRenderPipelineColorAttachmentDescriptor> { }

	public class MTLRenderPipelineDescriptor : NSObject
	{
		public string Label { get; set; }
		public IMTLFunction VertexFunction { get; set; }
		public IMTLFunction FragmentFunction { get; set; }
		public MTLVertexDescriptor VertexDescriptor { get; set; }
		public MTLRenderPipelineColorAttachmentDescriptorArray ColorAttachments { get; } = new MTLRenderPipelineColorAttachmentDescriptorArray ();
	}

	public class MTLRenderPassColorAttachmentDescriptor : NSObject
	{
		public IMTLTexture Texture { get; set; }
		public MTLClearColor ClearColor { get; set; }
	}

	public class MTLRenderPassColorAttachmentDescriptorArray : DescriptorArray<MTLRenderPassColorAttachmentDescriptor> { }

	public class MTLRenderPassDescriptor : NSObject
	{
		public MTLRenderPassColorAttachmentDescriptorArray ColorAttachments { get; } = new MTLRenderPassColorAttachmentDescriptorArray ();

		public static MTLRenderPassDescriptor CreateRenderPassDescriptor () => new MTLRenderPassDescriptor ();
	}
}
