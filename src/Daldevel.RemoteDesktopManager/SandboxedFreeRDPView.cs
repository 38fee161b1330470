/*
 * Two AppKit views show a remote desktop frame buffer and pass keyboard and mouse events to it.
 * One view draws with OpenGL and the other with Metal, and both hand their work to a
 * SandboxedFreeRDPViewHandler built from the session. The handler supplies DesktopWidth,
 * DesktopHeight, FrameBuffer and DoRedraw. It also receives every input event and the
 * ReleaseAllKeys calls made when focus leaves or a registered notification arrives. The OpenGL
 * view uploads the whole buffer into a texture on every DrawRect and draws it as one quad. The
 * Metal view gathers dirty rectangles first, so Draw copies and presents the buffer only when
 * something has changed.
 */
using System;
using System.Runtime.InteropServices;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using MetalKit;
using OpenGL;
using OpenTK;

namespace Daldevel.RemoteDesktopManager
{

    // Code imported from Xamarin.Mac (Xamarin.Mac\Samples\OpenTK\blog\Spinning_OpenTK_GLKView_Xamarin_Mac) {{
    // Tutorial: https://developer.xamarin.com/guides/cross-platform/macios/mac/opengl/
	//
	// Whenever possible FreeRDP are always 32 BPP so no support for 16bits pixel formats

    internal class SandboxedFreeRDPOpenGLView : NSOpenGLView, ISandboxedFreeRDPView, INSView
    {
		/// <summary>
		/// Owns the pixel data and input translation for this view; it is disposed together with
		/// the view.
		/// </summary>
		private SandboxedFreeRDPViewHandler viewHandler;

        /// <summary>
        /// Zero means no texture exists yet; DrawRect generates one when it finds zero, and
        /// DeleteTexture sets the value back to zero.
        /// </summary>
        private uint textureId;
        private Foundation.NSObject notificationObserver;

        internal SandboxedFreeRDPOpenGLView(SandboxedFreeRDPSession session)
		{
			viewHandler = new SandboxedFreeRDPViewHandler(this, session);
            // The observer token is kept so Dispose can remove exactly this registration; WakeUp
            // runs whenever the notification is posted.
            notificationObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString(StringResources.Get(848)), WakeUp);
        }

        #region Boilerplate

        public event IpcExceptionHandler OnIpcException
        {
            add
            {
                viewHandler.IpcException += value;
            }
            remove
            {
                viewHandler.IpcException -= value;
            }
        }

        #endregion
        
        public void PrepareImage(CGRect dirtyRect)
        {
	        // When the handler asks for a redraw, the current texture is dropped so the next
	        // DrawRect generates a new one and uploads the buffer into it.
	        if (viewHandler.DoRedraw)
	        {
		        DeleteTexture();
	        }
        }

        public void SmartResize()
        {
            viewHandler.SmartResize();
        }
        
        // Ensures that the view's OpenGL context is ready.
        public override void PrepareOpenGL()
        {
            OpenGLContext.MakeCurrentContext();
        }

        /// <inheritdoc />
        public override bool ResignFirstResponder()
        {
	        // Releases keys before giving up focus, because later key-up events go to another
	        // responder and would never reach the handler.
	        viewHandler.ReleaseAllKeys();
	        return base.ResignFirstResponder();
        }

        // Called when OpenGL's backbuffer is ready to be drawn to.
        public override void DrawRect(CGRect dirtyRect)
        {
			// Each pass uploads the full frame buffer, not only dirtyRect, so the texture always
			// matches the handler's current desktop size.
			if (CanDraw()) 
			{
				// Make sure we have a context.
				if (OpenGLContext != null) 
				{
					// Make this view's context the current context. 			
					OpenGLContext.MakeCurrentContext();

					// The texture uses linear filtering both ways, so the desktop is smoothed when
					// the view's size differs from the desktop's.
					if (textureId == 0)
					{
						OpenGL.GL.GenTextures(1, out textureId);
						OpenGL.GL.BindTexture(TextureTarget.Texture2D, textureId);
						OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int) OpenGL.All.Linear);
						OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int) OpenGL.All.Linear);
					}
				
					OpenGL.GL.BindTexture(TextureTarget.Texture2D, textureId);
					// The bytes are read as BGRA with 8 bits per channel, 4 bytes a pixel. A
					// 1920x1080 desktop therefore uploads 1920*1080*4 = 8,294,400 bytes per frame.
					OpenGL.GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, viewHandler.DesktopWidth, viewHandler.DesktopHeight, 0, OpenGL.PixelFormat.Bgra, OpenGL.PixelType.UnsignedByte, viewHandler.FrameBuffer);
				
					// Basic OpenGL commands to draw a quad.
					OpenGL.GL.Viewport(0, 0, (int) Bounds.Width, (int) Bounds.Height);
					OpenGL.GL.Clear(ClearBufferMask.ColorBufferBit);
					OpenGL.GL.ClearColor(0f, 0, 0, 0);
							 			
					OpenGL.GL.Enable(EnableCap.Texture2D);	      
				    OpenGL.GL.LoadIdentity();
					// The quad fills clip space from -1 to 1. Texture row t=0 is placed at the top
					// edge (y=1), so the first row of FrameBuffer appears at the top of the view.
					OpenGL.GL.Begin(BeginMode.Quads);

					OpenGL.GL.TexCoord2(0, 1);
					OpenGL.GL.Vertex3(-1, -1, 0);

					OpenGL.GL.TexCoord2(1, 1);
					OpenGL.GL.Vertex3(1, -1, 0);

					OpenGL.GL.TexCoord2(1, 0);
					OpenGL.GL.Vertex3(1, 1, 0);

					OpenGL.GL.TexCoord2(0, 0);
					OpenGL.GL.Vertex3(-1, 1, 0);

					OpenGL.GL.End();
					OpenGL.GL.Flush();
				} 
			} 
        }

		protected override void Dispose(bool disposing)
		{
            // The observer is removed on both paths, including finalization. GL and handler
            // cleanup happen only when disposing is true.
            NSNotificationCenter.DefaultCenter.RemoveObserver(notificationObserver);

            if (disposing)
			{
                viewHandler.Dispose();
				DeleteTexture();
			}
			base.Dispose(disposing);
		}

		private void DeleteTexture()
		{
            // The check on a positive ID makes a second call, or a call before any draw, do
            // nothing.
            if (textureId > 0)
            {
                OpenGL.GL.DeleteTexture(textureId);
                textureId = 0;
            }
		}

        #region Mouse/Keyboard/Cursor/FreeRDP Logic

        /// <inheritdoc />
        [Export("resetCursorRects")]
        public override void ResetCursorRects()
        {
            viewHandler.ResetCursorRects();
        }

        /// <inheritdoc />
        public override bool AcceptsFirstResponder()
        {
	        return true;
        }
        
        public override bool PerformKeyEquivalent(NSEvent theEvent)
        {
	        // When the option is on and ShortcutManager matches the event, AppKit handles it, so
	        // local shortcuts still work while the remote view has focus.
	        if (OptionManager.Options.TabNavigationShortcutRemoteOverride)
	        {
		        if (ShortcutManager.IsFilteredEvent(theEvent))
		        {
			        return base.PerformKeyEquivalent(theEvent);
		        }   
	        }
	        
	        // Otherwise, as first responder, the key equivalent goes to the remote side as a
	        // key-down and is consumed by returning true.
	        if (this.IsFirstResponder())
	        {
		        viewHandler.KeyDown(theEvent);
		        return true;
	        }

	        return false;
        }
        
        public override void KeyDown(NSEvent theEvent)
        {
			viewHandler.KeyDown(theEvent);
        }

        public override void KeyUp(NSEvent theEvent)
        {
			viewHandler.KeyUp(theEvent);
        }

        public override void FlagsChanged(NSEvent theEvent)
        {
			viewHandler.FlagsChanged(theEvent);
        }

        public override void MouseDown(NSEvent theEvent)
        {
	        viewHandler.MouseDown(theEvent);
        }

        public override void MouseDragged(NSEvent theEvent)
        {
			viewHandler.MouseDragged(theEvent);
        }

        public override void MouseMoved(NSEvent theEvent)
        {
	        viewHandler.MouseMoved(theEvent);
        }

        public override void MouseUp(NSEvent theEvent)
        {
			viewHandler.MouseUp(theEvent);
        }
        
        public override void OtherMouseDown(NSEvent theEvent)
        {
			viewHandler.OtherMouseDown(theEvent);
        }

        public override void OtherMouseDragged(NSEvent theEvent)
        {
			viewHandler.OtherMouseDragged(theEvent);
        }

        public override void OtherMouseUp(NSEvent theEvent)
        {
			viewHandler.OtherMouseUp(theEvent);
        }

        public override void RightMouseDown(NSEvent theEvent)
        {
			viewHandler.RightMouseDown(theEvent);
        }
        
        public override void RightMouseDragged(NSEvent theEvent)
        {
	        viewHandler.RightMouseDragged(theEvent);
        }

        public override void RightMouseUp(NSEvent theEvent)
        {
			viewHandler.RightMouseUp(theEvent);
        }

        public override void ScrollWheel(NSEvent theEvent)
        {
			viewHandler.ScrollWheel(theEvent);
        }

        public override void ViewDidEndLiveResize()
        {
	        // The handler is resized once, after the live resize ends, rather than on every
	        // intermediate frame.
	        SmartResize();
        }
        
        #endregion

        private void WakeUp(NSNotification notification)
        {
	        // Runs for each posting of the notification registered in the constructor.
	        viewHandler.ReleaseAllKeys();
        }
    }
    
    internal class SandboxedFreeRDPMetalView : MTKView, ISandboxedFreeRDPView, INSView
    {
	    /// <summary>
	    /// Mirrors the shader's uniform block. Marshal.SizeOf gives its byte size, 64 for one 4x4
	    /// float matrix, which is used to allocate uniformBuffer.
	    /// </summary>
	    private struct Uniforms
	    {
		    [MarshalAs(UnmanagedType.Struct)]
		    public Matrix4 Projection;
	    }
	    
	    private readonly SandboxedFreeRDPViewHandler viewHandler;
		
	    private Metal.IMTLCommandQueue commandQueue;
	    private Metal.IMTLLibrary library;
	    private Metal.IMTLFunction fragmentFunction;
	    /// <summary>
	    /// Created at the desktop's size. RecreateTexture replaces it, and Draw fills it each frame
	    /// it runs with a non-empty dirty rect.
	    /// </summary>
	    private Metal.IMTLTexture texture;
	    private Foundation.NSObject notificationObserver;

	    private const int VertexBufferIndex = 0;
	    private const int UniformBufferIndex = 1;
	    
	    /// <summary>
	    /// Two Vector2 fields give a 16-byte vertex: position at offset 0 and texture coordinate at
	    /// offset 8. BuildPipeline's vertex descriptor must use these same values.
	    /// </summary>
	    private readonly struct Vertex
	    {
		    public Vertex(Vector2 position, Vector2 textureCoordinate)
		    {
			    Position = position;
			    TextureCoordinate = textureCoordinate;
		    }

		    public Vertex(float x, float y, float u, float v) : this(new Vector2(x, y), new Vector2(u, v))
		    {
		    }

		    /// <summary>
		    /// Uses the same numbers for position and texture coordinate. With the unit-square
		    /// positions below, each corner samples the matching corner of the texture.
		    /// </summary>
		    public Vertex(float x, float y) : this(x, y, x, y)
		    {
		    }
		    
		    public readonly Vector2 Position;
		    public readonly Vector2 TextureCoordinate;
	    }
	    
	    /// <summary>
	    /// Two triangles, (0,0)-(1,0)-(1,1) and (0,0)-(1,1)-(0,1), cover the unit square, giving
	    /// six vertices drawn as a triangle list.
	    /// </summary>
	    private static readonly Vertex[] Vertices = {
		    new Vertex(0.0f, 0.0f),
		    new Vertex(1.0f, 0.0f),
		    new Vertex(1.0f, 1.0f),

		    new Vertex(0.0f, 0.0f),
		    new Vertex(1.0f, 1.0f),
		    new Vertex(0.0f, 1.0f)
	    };

	    /// <summary>
	    /// Guards texture uploads so the copy in Draw and the copy in RecreateTexture do not write
	    /// into the texture at the same time.
	    /// </summary>
	    private readonly object textureLock = new object();
		private Metal.IMTLRenderPipelineState pipelineState;
		private Matrix4 projectionMatrix;
		
		private Metal.IMTLBuffer uniformBuffer;
		/// <summary>
		/// Union of every rectangle marked since the last upload. It is empty when nothing has
		/// changed, and Draw then skips the frame.
		/// </summary>
		private CGRect pendingDirtyRect;
		private readonly object dirtyRectLock = new object();
		private Metal.IMTLBuffer vertexBuffer;
		private Metal.IMTLFunction vertexFunction;

		public SandboxedFreeRDPMetalView(SandboxedFreeRDPSession session) : base(new CGRect(0, 0, 800, 600), Metal.MTLDevice.SystemDefault)
		{
			viewHandler = new SandboxedFreeRDPViewHandler(this, session);
            notificationObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString(StringResources.Get(848)), WakeUp);
			
			// Order matters: InitializeDevice creates the library that LoadShaders reads, and
			// BuildPipeline needs both shader functions.
			InitializeDevice();
			LoadShaders();
			BuildPipeline();
		}

        #region Boilerplate
        
        public event IpcExceptionHandler OnIpcException
        {
	        add
	        {
		        viewHandler.IpcException += value;
	        }
	        remove
	        {
		        viewHandler.IpcException -= value;
	        }
        }
		
		#endregion

		public override bool AcceptsFirstResponder()
        {
	        return true;
        }
        
        public override void Draw()
        {
	        base.Draw();

	        // Only draw if we are still visible
			if (Window == null)
			{
				return;
			}
	        
	        // A zero-sized desktop has no buffer to upload and would give a texture with no
	        // pixels.
	        if(viewHandler.DesktopWidth == 0 || viewHandler.DesktopHeight == 0)
		        return;

	        CGRect dirtyRect;
	        
	        // A snapshot is taken under the lock because SetNeedsDisplayInRect may update the
	        // rectangle from another thread.
	        lock (dirtyRectLock)
		        dirtyRect = pendingDirtyRect;

	        if (dirtyRect.IsEmpty)
		        return;

	        // The texture may not exist yet if PrepareImage has not run, and RecreateTexture
	        // leaves it null while the desktop size is below 1.
	        if (texture == null)
	        {
		        RecreateTexture();
		        if (texture == null)
		        {
			        return;
		        }
	        }

	        UpdateUniforms();

	        lock (textureLock)
	        {
	            // The whole desktop is copied with 4 bytes per BGRA pixel per row, for example
	            // 1280*4 = 5120 bytes. The pending rectangle is then cleared so unchanged frames
	            // are skipped.
	            texture.ReplaceRegion(new Metal.MTLRegion(new Metal.MTLOrigin(0, 0, 0), new Metal.MTLSize(viewHandler.DesktopWidth, viewHandler.DesktopHeight, 1)),0, viewHandler.FrameBuffer, ((nuint)texture.Width)*4);
				lock (dirtyRectLock)
					pendingDirtyRect = CGRect.Empty;
			}
	        
	        Metal.IMTLCommandBuffer buffer = commandQueue.CommandBuffer();

	        if (buffer == null)
		        return;
	        
			buffer.Label = StringResources.Get(929);

	        Metal.MTLRenderPassDescriptor renderPassDescriptor = CurrentRenderPassDescriptor;
	        
	        if (renderPassDescriptor != null)
	        {
				// The viewport is set in pixels, not points. An 800x600-point view on a screen
				// with a backing scale of 2.0 gets a 1600x1200 viewport.
				nfloat scale = 1.0f;
		        if(Window != null)
		        {
			        if (Window.Screen != null)
			        {
				        scale = Window.Screen.BackingScaleFactor;
			        }
		        }

		        Metal.IMTLRenderCommandEncoder renderCommandEncoder = buffer.CreateRenderCommandEncoder(renderPassDescriptor);
		        if (renderCommandEncoder == null)
			        return;
		        
		        // Important so that we can debug this (will show the graphic encoder)
		        renderCommandEncoder.Label = StringResources.Get(990);

		        renderCommandEncoder.SetViewport(new Metal.MTLViewport { Width = Bounds.Width * scale, Height = Bounds.Height * scale, ZFar = 1, ZNear = -1 });
		        renderCommandEncoder.SetRenderPipelineState(pipelineState);
		        renderCommandEncoder.SetVertexBuffer(vertexBuffer, 0, VertexBufferIndex);
		        renderCommandEncoder.SetVertexBuffer(uniformBuffer, 0, UniformBufferIndex);
		        renderCommandEncoder.SetFragmentTexture(texture, 0);
		        // Draws all six vertices, using the vertex data bound at index 0, the projection
		        // at index 1 and the texture at fragment slot 0.
		        renderCommandEncoder.DrawPrimitives(Metal.MTLPrimitiveType.Triangle, 0, (nuint) Vertices.Length);
		        renderCommandEncoder.EndEncoding();

		        if (CurrentDrawable != null)
		        {
			        buffer.PresentDrawable(CurrentDrawable);
		        }
	        }
	        
	        // The buffer is committed even when no render pass descriptor was available, in which
	        // case it carries no drawing.
	        buffer.Commit();
        }

        public override void FlagsChanged(NSEvent theEvent)
        {
			viewHandler.FlagsChanged(theEvent);
        }

        public override void KeyDown(NSEvent theEvent)
        {
			viewHandler.KeyDown(theEvent);
        }

        public override void KeyUp(NSEvent theEvent)
        {
			viewHandler.KeyUp(theEvent);
        }

        public override void MouseDown(NSEvent theEvent)
        {
	        viewHandler.MouseDown(theEvent);
        }

        public override void MouseDragged(NSEvent theEvent)
        {
			viewHandler.MouseDragged(theEvent);
        }

        public override void MouseMoved(NSEvent theEvent)
        {
	        viewHandler.MouseMoved(theEvent);
        }

        public override void MouseUp(NSEvent theEvent)
        {
			viewHandler.MouseUp(theEvent);
        }

        public override void OtherMouseDown(NSEvent theEvent)
        {
			viewHandler.OtherMouseDown(theEvent);
        }

        public override void OtherMouseDragged(NSEvent theEvent)
        {
			viewHandler.OtherMouseDragged(theEvent);
        }

        public override void OtherMouseUp(NSEvent theEvent)
        {
			viewHandler.OtherMouseUp(theEvent);
        }

        public override bool PerformKeyEquivalent(NSEvent theEvent)
        {
	        if (OptionManager.Options.TabNavigationShortcutRemoteOverride)
	        {
		        if (ShortcutManager.IsFilteredEvent(theEvent))
		        {
			        return base.PerformKeyEquivalent(theEvent);
		        }   
	        }
	        if (this.IsFirstResponder())
	        {
		        viewHandler.KeyDown(theEvent);
		        return true;
	        }

	        return false;
        }
        
        public void PrepareImage(CGRect dirtyRect)
        {
	        // When the handler asks for a redraw, the texture is rebuilt right away at the current
	        // desktop size and filled from the buffer.
	        if (viewHandler.DoRedraw)
	        {
		        RecreateTexture();
	        }
        }

        [Export("resetCursorRects")]
        public override void ResetCursorRects()
        {
            viewHandler.ResetCursorRects();
        }

        public override void RightMouseDown(NSEvent theEvent)
        {
			viewHandler.RightMouseDown(theEvent);
        }
        
        public override void RightMouseDragged(NSEvent theEvent)
        {
	        viewHandler.RightMouseDragged(theEvent);
        }

        public override void RightMouseUp(NSEvent theEvent)
        {
			viewHandler.RightMouseUp(theEvent);
        }

        public override void ScrollWheel(NSEvent theEvent)
        {
			viewHandler.ScrollWheel(theEvent);
        }

        public override void SetNeedsDisplayInRect(CGRect dirtyRect)
        {
	        base.SetNeedsDisplayInRect(dirtyRect);
	        // Dirty rectangles grow by union until Draw clears them. For example, (0,0,10,10) and
	        // (20,20,10,10) combine to (0,0,30,30).
	        lock (dirtyRectLock)
	        {
		        if (pendingDirtyRect.IsEmpty)
				    pendingDirtyRect = dirtyRect;
	        	else
	        		pendingDirtyRect = CGRect.Union(pendingDirtyRect, dirtyRect);
	        }
        }
        
        public void SmartResize()
        {
            viewHandler.SmartResize();
        }
        
        public override void ViewDidEndLiveResize()
        {
	        SmartResize();
        }
        
		protected override void Dispose(bool disposing)
		{
			// The observer is removed whether or not disposing is true; the handler is disposed
			// only on the managed path.
			NSNotificationCenter.DefaultCenter.RemoveObserver(notificationObserver);

			if (disposing)
			{
				viewHandler.Dispose();
			}

			base.Dispose(disposing);
		}
		
		private void RecreateTexture()
		{
			// The old texture is always released first, so a failed size check below leaves
			// texture null and Draw then returns early.
			if (texture != null)
			{
				texture.Dispose();
				texture = null;
			}

			if (viewHandler.DesktopWidth < 1 || viewHandler.DesktopHeight < 1)
				return;

			Metal.MTLTextureDescriptor textureDescriptor = new Metal.MTLTextureDescriptor()
			{
				 PixelFormat = Metal.MTLPixelFormat.BGRA8Unorm,
				 Width = (nuint)viewHandler.DesktopWidth,
				 Height = (nuint)viewHandler.DesktopHeight
			};

			texture = Device.CreateTexture(textureDescriptor);

			// Fills the new texture with the current buffer so its first presentation shows the
			// desktop rather than undefined contents.
			lock (textureLock)
	            texture.ReplaceRegion(new Metal.MTLRegion(new Metal.MTLOrigin(0, 0, 0), new Metal.MTLSize(viewHandler.DesktopWidth, viewHandler.DesktopHeight, 1)),0, viewHandler.FrameBuffer, (nuint)viewHandler.DesktopWidth*4);
		}

		private void LoadShaders()
		{
			// The names must match functions in the device's default library or the pipeline
			// cannot be built.
			vertexFunction = library.CreateFunction("aVertexShader");
			fragmentFunction = library.CreateFunction("aFragmentShader");
		}

		private void InitializeDevice()
		{
			commandQueue = Device.CreateCommandQueue();
			library = Device.CreateDefaultLibrary();
			ClearColor = new Metal.MTLClearColor(1.0f, 0, 1.0f, 1.0f);
		}

		private void BuildPipeline()
		{
			// Copies the static unit-square vertices once, and the uniform buffer is sized to hold
			// exactly one Uniforms value.
			vertexBuffer = Metal.MTLDevice_Extensions.CreateBuffer(Device, Vertices, 0);
			uniformBuffer = Device.CreateBuffer((nuint)Marshal.SizeOf<Uniforms>(),0);
			
			Metal.MTLVertexDescriptor vertexDescriptor = new Metal.MTLVertexDescriptor();
			// Attribute 0 is the position and attribute 1 the texture coordinate, both read from
			// buffer index 0, which matches VertexBufferIndex.
			vertexDescriptor.Attributes[0].Format = Metal.MTLVertexFormat.Float2;
			vertexDescriptor.Attributes[0].Offset = 0;
			vertexDescriptor.Attributes[0].BufferIndex = 0;
			
			vertexDescriptor.Attributes[1].Format = Metal.MTLVertexFormat.Float2;
			vertexDescriptor.Attributes[1].Offset = 8;
			vertexDescriptor.Attributes[1].BufferIndex = 0;
			
			vertexDescriptor.Layouts[0].StepRate = 1;
			vertexDescriptor.Layouts[0].StepFunction = Metal.MTLVertexStepFunction.PerVertex;
			// A stride of 16 steps one whole Vertex per vertex and must equal the struct size.
			vertexDescriptor.Layouts[0].Stride = 16;
			
			Metal.MTLRenderPipelineDescriptor pipelineStateDescriptor = new Metal.MTLRenderPipelineDescriptor()
			{
				 Label = "Custom Collection Pipeline",
				 VertexFunction = vertexFunction,
				 FragmentFunction = fragmentFunction,
				 VertexDescriptor = vertexDescriptor
			};
			// The pipeline's colour format must match the view's drawable format or the render
			// pass cannot use this pipeline.
			pipelineStateDescriptor.ColorAttachments[0].PixelFormat = ColorPixelFormat;

			Metal.IMTLRenderPipelineState state = Device.CreateRenderPipelineState(pipelineStateDescriptor, out Foundation.NSError error);
			// A null state is turned into an exception, so construction fails rather than leaving
			// the view without a pipeline.
			if(state == null)
				throw new Exception("Failed to created pipeline state, error " + error.LocalizedDescription);
			pipelineState = state;
		}

		private void UpdateUniforms()
		{
			// Maps x from 0..1 to -1..1 and flips y, so y=0 becomes the top (+1) and y=1 the
			// bottom (-1). Vertex (0,0) therefore lands at the top-left, showing the first buffer
			// row at the top.
			projectionMatrix = Matrix4.CreateOrthographicOffCenter(0, 1.0f, 1.0f, 0, -1.0f, 1.0f);
			// The current buffer contents are read, the projection is replaced and the struct is
			// written back into the shared Metal buffer.
			Uniforms uniforms = Marshal.PtrToStructure<Uniforms>(uniformBuffer.Contents);
			uniforms.Projection = projectionMatrix;
			Marshal.StructureToPtr(uniforms, uniformBuffer.Contents, true);
		}

		private void WakeUp(NSNotification notification)
		{
			viewHandler.ReleaseAllKeys();
		}
	}
}
