// Stands in for the macOS framework (OpenGL, as bound by Xamarin.Mac's OpenTK): the fixed-function calls the renderers use,
// sent to the host's libGL. There is no GL context unless one is made current; without the library a call fails.
using System;
using System.Runtime.InteropServices;

namespace OpenGL
{
	public enum TextureTarget { Texture2D = 0x0DE1 }

	public enum TextureUnit { Texture0 = 0x84C0 }

	public enum PixelInternalFormat { Rgba = 0x1908 }

	public enum PixelFormat { Rgba = 0x1908, Bgra = 0x80E1 }

	public enum PixelType { UnsignedByte = 0x1401 }

	public enum TextureParameterName { TextureMagFilter = 0x2800, TextureMinFilter = 0x2801, TextureWrapS = 0x2802, TextureWrapT = 0x2803 }

	public enum All { Linear = 0x2601, Nearest = 0x2600, ClampToEdge = 0x812F, Texture2D = 0x0DE1 }

	public enum PixelStoreParameter { UnpackRowLength = 0x0CF2 }

	[Flags]
	public enum ClearBufferMask { DepthBufferBit = 0x100, StencilBufferBit = 0x400, ColorBufferBit = 0x4000 }

	public enum MatrixMode { Modelview = 0x1700, Projection = 0x1701, Texture = 0x1702 }

	public enum EnableCap { Texture2D = 0x0DE1, Blend = 0x0BE2, DepthTest = 0x0B71 }

	public enum BeginMode { Points = 0, Lines = 1, Triangles = 4, TriangleStrip = 5, Quads = 7 }

	public static class GL
	{
		const string Lib = "libGL.so.1";

		[DllImport (Lib, EntryPoint = "glActiveTexture")] public static extern void ActiveTexture (TextureUnit texture);
		[DllImport (Lib, EntryPoint = "glBegin")] public static extern void Begin (BeginMode mode);
		[DllImport (Lib, EntryPoint = "glEnd")] public static extern void End ();
		[DllImport (Lib, EntryPoint = "glBindTexture")] public static extern void BindTexture (TextureTarget target, int texture);
		[DllImport (Lib, EntryPoint = "glBindTexture")] public static extern void BindTexture (TextureTarget target, uint texture);
		[DllImport (Lib, EntryPoint = "glClear")] public static extern void Clear (ClearBufferMask mask);
		[DllImport (Lib, EntryPoint = "glClearColor")] public static extern void ClearColor (float red, float green, float blue, float alpha);
		[DllImport (Lib, EntryPoint = "glColor4f")] public static extern void Color4 (float red, float green, float blue, float alpha);
		[DllImport (Lib, EntryPoint = "glEnable")] public static extern void Enable (EnableCap cap);
		[DllImport (Lib, EntryPoint = "glFlush")] public static extern void Flush ();
		[DllImport (Lib, EntryPoint = "glLoadIdentity")] public static extern void LoadIdentity ();
		[DllImport (Lib, EntryPoint = "glMatrixMode")] public static extern void MatrixMode (MatrixMode mode);
		[DllImport (Lib, EntryPoint = "glPixelStorei")] public static extern void PixelStore (PixelStoreParameter pname, int param);
		[DllImport (Lib, EntryPoint = "glTexCoord2f")] public static extern void TexCoord2 (float s, float t);
		[DllImport (Lib, EntryPoint = "glTexCoord2d")] public static extern void TexCoord2 (double s, double t);
		[DllImport (Lib, EntryPoint = "glTexParameteri")] public static extern void TexParameter (TextureTarget target, TextureParameterName pname, int param);
		[DllImport (Lib, EntryPoint = "glVertex2f")] public static extern void Vertex2 (float x, float y);
		[DllImport (Lib, EntryPoint = "glVertex2d")] public static extern void Vertex2 (double x, double y);
		[DllImport (Lib, EntryPoint = "glVertex3f")] public static extern void Vertex3 (float x, float y, float z);
		[DllImport (Lib, EntryPoint = "glVertex3d")] public static extern void Vertex3 (double x, double y, double z);
		[DllImport (Lib, EntryPoint = "glViewport")] public static extern void Viewport (int x, int y, int width, int height);
		[DllImport (Lib, EntryPoint = "glTexImage2D")] public static extern void TexImage2D (TextureTarget target, int level, PixelInternalFormat internalformat, int width, int height, int border, PixelFormat format, PixelType type, IntPtr pixels);
		[DllImport (Lib, EntryPoint = "glTexSubImage2D")] public static extern void TexSubImage2D (TextureTarget target, int level, int xoffset, int yoffset, int width, int height, PixelFormat format, PixelType type, IntPtr pixels);
		[DllImport (Lib, EntryPoint = "glGenTextures")] public static extern void GenTextures (int n, out uint textures);
		[DllImport (Lib, EntryPoint = "glGenTextures")] static extern void GenTextures (int n, out int textures);
		[DllImport (Lib, EntryPoint = "glDeleteTextures")] static extern void DeleteTextures (int n, ref uint textures);
		[DllImport (Lib, EntryPoint = "glLoadMatrixf")] static extern void LoadMatrix (float [] m);

		public static int GenTexture ()
		{
			GenTextures (1, out int id);
			return id;
		}

		public static void DeleteTexture (uint texture) => DeleteTextures (1, ref texture);

		public static void DeleteTexture (int texture)
		{
			uint t = (uint) texture;
			DeleteTextures (1, ref t);
		}

		public static void LoadMatrix (ref OpenTK.Matrix4 mat) => LoadMatrix (mat.ToArray ());
	}
}

namespace OpenTK
{
	/// <summary>A 4x4 matrix of floats, rows first, as OpenTK's (its memory order is what glLoadMatrixf takes).</summary>
	[Serializable]
	public struct Matrix4
	{
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		public static Matrix4 Identity => new Matrix4 { M11 = 1, M22 = 1, M33 = 1, M44 = 1 };

		public static Matrix4 CreateOrthographicOffCenter (float left, float right, float bottom, float top, float zNear, float zFar)
		{
			var r = Identity;
			float invRL = 1.0f / (right - left), invTB = 1.0f / (top - bottom), invFN = 1.0f / (zFar - zNear);
			r.M11 = 2 * invRL;
			r.M22 = 2 * invTB;
			r.M33 = -2 * invFN;
			r.M41 = -(right + left) * invRL;
			r.M42 = -(top + bottom) * invTB;
			r.M43 = -(zFar + zNear) * invFN;
			return r;
		}

		internal float [] ToArray () => new [] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };
	}
}

namespace OpenTK
{
	[Serializable]
	[System.Runtime.InteropServices.StructLayout (System.Runtime.InteropServices.LayoutKind.Sequential)]
	public struct Vector2
	{
		public float X;
		public float Y;

		public Vector2 (float x, float y) { X = x; Y = y; }
	}
}
