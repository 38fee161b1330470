/*
 * Shows a remote desktop frame by keeping a copy of a shared pixel buffer in an OpenGL texture and
 * drawing it as one quad that fills the view. Updated regions arrive through RegionUpdated, which
 * hands the work to the main thread. The first update after Initialize allocates the texture and
 * fills it from the whole buffer, and later updates upload only the changed rectangle. DrawRect
 * paints nothing until that texture exists. The buffer's Lock keeps the upload in InitTexture and
 * the buffer swap in Initialize from overlapping.
 */
using System;
using AppKit;
using OpenGL;
using CoreGraphics;

namespace Daldevel.RemoteDesktopManager
{
    [Foundation.Register("OpenGLRendererView")]
    public class OpenGLRendererView : NSOpenGLView, IRendererView
    {
        #region Variable Declarations
        int desktopHeight;
        int desktopWidth;
        /// <summary>
        /// -1 means no texture exists. Initialize resets it to -1, so the next update reallocates
        /// the texture at the new size.
        /// </summary>
        int textureId = -1;
        #endregion

        #region Properties

        public Daldevel.RemoteConnections.IMemoryBuffer MemoryBuffer { get; private set; }

        #endregion

        #region Constructors

        public OpenGLRendererView()
            : base()
        {
        }

        #endregion

        #region Methods

        public void Initialize(Daldevel.RemoteConnections.IMemoryBuffer memoryBuffer, int newWidth, int newHeight)
        {
            if (MemoryBuffer != null)
            {
                // The old buffer is swapped out under its own lock, so an upload in InitTexture
                // that holds that lock finishes first. The old buffer is disposed when the using
                // block ends.
                using (var memoryBufferToFree = MemoryBuffer)
                {
                    lock (memoryBufferToFree.Lock)
                    {
                        MemoryBuffer = memoryBuffer;
                    }
                }
            }
            else
            {
                MemoryBuffer = memoryBuffer;
            }

            desktopWidth = newWidth;
            desktopHeight = newHeight;

            if(textureId != -1)
            {
                GL.DeleteTexture(textureId);
                textureId = -1;
            }
        }

        public void RegionUpdated(CGRect rect)
        {
            // Queues the upload on the main thread, where drawing also happens, so the context and
            // texture are not touched from the caller's thread.
            BeginInvokeOnMainThread(() =>
            {
                OpenGLContext_RegionUpdated(rect);
            });
        }

        public bool InitTexture()
        {
            lock (MemoryBuffer.Lock)
            {
                if (textureId == -1)
                {
                    textureId = GL.GenTexture();
                }
                GL.ActiveTexture(TextureUnit.Texture0);
                GL.BindTexture(TextureTarget.Texture2D, textureId);
                // Uploads the whole buffer as BGRA bytes. Linear filtering smooths scaling to the
                // view size, and clamping keeps edge pixels from wrapping around.
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, desktopWidth, desktopHeight, 0, PixelFormat.Bgra, PixelType.UnsignedByte, MemoryBuffer.Handle);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)All.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)All.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)All.ClampToEdge);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)All.ClampToEdge);
                GL.BindTexture(TextureTarget.Texture2D, 0);
            }

            return textureId != -1;
        }

        void OpenGLContext_RegionUpdated(CoreGraphics.CGRect rect)
        {
            var openGLContext = OpenGLContext;
            var memoryBuffer = MemoryBuffer;

            if (openGLContext == null || memoryBuffer == null || MemoryBuffer.Handle == IntPtr.Zero)
            {
                return;
            }
            openGLContext.MakeCurrentContext();
            if (textureId == -1)
            {
                // This call already uploads the whole buffer, including rect, so nothing more is
                // needed for this update.
                var resultTextureInit = InitTexture();
                return;
            }

            GL.ActiveTexture(TextureUnit.Texture0);
            GL.BindTexture(TextureTarget.Texture2D, textureId);

            // Address of the rect's top-left pixel at 4 bytes per pixel. For example, X=10 and Y=2
            // at width 1920 give (10 + 3840) * 4 = 15400 bytes.
            var addr = (IntPtr)((nint)MemoryBuffer.Handle + ((nint)(rect.X + (rect.Y * desktopWidth)) * 4));

            // Makes GL step a full desktop row between rows of the rect. It is reset to 0
            // afterwards so later uploads, such as the one in InitTexture, read tightly packed
            // rows again.
            GL.PixelStore(PixelStoreParameter.UnpackRowLength, desktopWidth);
            GL.TexSubImage2D(TextureTarget.Texture2D, 0, (int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height, PixelFormat.Bgra, PixelType.UnsignedByte, addr);
            GL.PixelStore(PixelStoreParameter.UnpackRowLength, 0);
            GL.BindTexture(TextureTarget.Texture2D, 0);
        }

        public override void DrawRect(CoreGraphics.CGRect dirtyRect)
        {
            if (CanDraw() == false)
            {
                return;
            }

            var contextOpenGL = OpenGLContext;
            if (contextOpenGL == null)
                return;

            base.DrawRect(dirtyRect);

            if (textureId == -1)
            {
                return;
            }

            OpenGLContext.MakeCurrentContext();

            GL.Viewport(0, 0, (int)Frame.Width, (int)Frame.Height);

            GL.ClearColor(1.0f, 1.0f, 1.0f, 1.0f);
            GL.Clear(ClearBufferMask.ColorBufferBit);

            // Top is 0 and bottom is the height, so y grows downward. This matches the buffer's
            // row order and the texture coordinates below, which put the buffer's first pixel at
            // the view's top-left.
            var projection = OpenTK.Matrix4.CreateOrthographicOffCenter(0.0f, (float)Frame.Width, (float)Frame.Height, 0.0f, 1.0f, -1.0f);

            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.LoadMatrix(ref projection);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            GL.Enable(EnableCap.Texture2D);
            GL.ActiveTexture(TextureUnit.Texture0);
            GL.BindTexture(TextureTarget.Texture2D, textureId);

            GL.Color4(1.0f, 1.0f, 1.0f, 1.0f);
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(0.0f, 0.0f);
            GL.Vertex2(0.0f, 0.0f);
            GL.TexCoord2(0.0f, 1.0f);
            GL.Vertex2(0.0f, (float)Frame.Height);
            GL.TexCoord2(1.0f, 1.0f);
            GL.Vertex2((float)Frame.Width, (float)Frame.Height);
            GL.TexCoord2(1.0f, 0.0f);
            GL.Vertex2((float)Frame.Width, 0.0f);
            GL.End();

            GL.BindTexture(TextureTarget.Texture2D, 0);

            GL.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (MemoryBuffer != null)
            {
                MemoryBuffer.Dispose();
                MemoryBuffer = null;
            }

            // Texture names from GenTexture are positive, so this skips both the -1 marker and 0.
            if(textureId > 0)
            {
                GL.DeleteTexture(textureId);
            }
        }

        #endregion
    }
}
