// Stand-in for Managed DirectX 9's Direct3D and D3DX (Microsoft.DirectX.Direct3D), which are
// Windows-only; not a renderer. It holds only the members that Snake3D calls. The device keeps
// what is set on it and draws flat, unlit triangles and text with GDI+ into a back buffer of its
// window's client size, which Present copies onto the window.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
	public enum DeviceType { Hardware }
	[Flags] public enum CreateFlags { HardwareVertexProcessing = 1, PureDevice = 2 }
	public enum SwapEffect { Discard }
	public enum DepthFormat { D16 }
	public enum Format { X8R8G8B8 }
	public enum MultiSampleType { None }
	public enum Cull { None }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
	public enum TextureFilter { Anisotropic }
	[Flags] public enum VertexFormats { Position = 1, Normal = 2, Texture1 = 4 }
	public enum PrimitiveType { TriangleList }
	public enum DrawTextFormat { NoClip }
	public enum Usage { WriteOnly }
	public enum Pool { Managed }
	public enum LockFlags { None }

	public class PresentParameters
	{
		public bool Windowed, EnableAutoDepthStencil;
		public SwapEffect SwapEffect;
		public DepthFormat AutoDepthStencilFormat;
		public Format BackBufferFormat;
		public int BackBufferCount, BackBufferWidth, BackBufferHeight, MultiSampleQuality;
		public MultiSampleType MultiSample;
	}

	public struct DisplayMode
	{
		public Format Format;
	}

	public class AdapterInformation
	{
		public DisplayMode CurrentDisplayMode = new DisplayMode { Format = Format.X8R8G8B8 };
	}

	/// <summary>
	/// One adapter, which draws without multisampling.
	/// </summary>
	public static class Manager
	{
		public static readonly AdapterInformation[] Adapters = { new AdapterInformation() };

		public static bool CheckDeviceMultiSampleType(int adapter, DeviceType deviceType, Format surfaceFormat, bool windowed,
			MultiSampleType multiSampleType, out int result, out int qualityLevels)
		{
			result = 0;
			qualityLevels = multiSampleType == MultiSampleType.None ? 1 : 0;
			return multiSampleType == MultiSampleType.None;
		}
	}

	public struct Material
	{
		public Color Diffuse, Ambient;
	}

	public class Light
	{
		public Vector3 Direction;
		public Color Ambient, Diffuse;
		public bool Enabled;

		public void Update() { }
	}

	public class Sampler
	{
		public TextureFilter MagFilter, MinFilter;
	}

	public class RenderStateManager
	{
		public Color Ambient;
		public Cull CullMode;
	}

	public class Transforms
	{
		public Matrix World, View, Projection;
	}

	/// <summary>
	/// A texture is drawn as one colour: that of its bitmap shrunk to a single pixel.
	/// </summary>
	public class Texture
	{
		internal Color Color;
	}

	public static class TextureLoader
	{
		public static Texture FromFile(Device device, string srcFile)
		{
			// Read through a FileStream, so that MONO_IOMAP maps the backslashes; a missing file throws.
			using (FileStream stream = new FileStream(srcFile, FileMode.Open, FileAccess.Read))
			using (Bitmap bitmap = new Bitmap(stream))
			using (Bitmap pixel = new Bitmap(bitmap, 1, 1))
			{
				return new Texture { Color = pixel.GetPixel(0, 0) };
			}
		}
	}

	public static class CustomVertex
	{
		public struct PositionTextured
		{
			public const VertexFormats Format = VertexFormats.Position | VertexFormats.Texture1;
		}

		public struct PositionNormalTextured
		{
			public const VertexFormats Format = VertexFormats.Position | VertexFormats.Normal | VertexFormats.Texture1;
			public Vector3 Position, Normal;
			public float Tu, Tv;

			public PositionNormalTextured(Vector3 pos, Vector3 nor, float u, float v)
			{
				Position = pos; Normal = nor; Tu = u; Tv = v;
			}
		}
	}

	/// <summary>
	/// The data of a vertex or index buffer, kept as the array that was set.
	/// </summary>
	public class GraphicsBuffer
	{
		internal Array Data;

		public void SetData(object data, int lockAtOffset, LockFlags flags)
		{
			Data = (Array)data;
		}
	}

	public class VertexBuffer : GraphicsBuffer
	{
		public VertexBuffer(Type typeVertexType, int numVerts, Device device, Usage usage, VertexFormats vertexFormat, Pool pool) { }
	}

	public class IndexBuffer : GraphicsBuffer
	{
		public IndexBuffer(Type typeIndexType, int numberIndices, Device device, Usage usage, Pool pool) { }
	}

	public class Device : IDisposable
	{
		Control window;
		Bitmap backBuffer;
		internal Graphics Graphics;
		Texture texture;
		VertexBuffer stream;

		public readonly RenderStateManager RenderState = new RenderStateManager();
		public readonly Transforms Transform = new Transforms();
		public readonly Sampler[] SamplerState = { new Sampler() };
		public readonly Light[] Lights = { new Light() };
		public Material Material;
		public VertexFormats VertexFormat;
		public IndexBuffer Indices;
		public bool Disposed;

		public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, PresentParameters presentationParameters)
		{
			window = renderWindow;
			backBuffer = new Bitmap(Math.Max(1, window.ClientSize.Width), Math.Max(1, window.ClientSize.Height));
			Graphics = Graphics.FromImage(backBuffer);
		}

		public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
		{
			Graphics.Clear(color);
		}

		public void BeginScene() { }

		public void EndScene() { }

		public void Present()
		{
			using (Graphics g = window.CreateGraphics())
			{
				g.DrawImageUnscaled(backBuffer, 0, 0);
			}
		}

		public void SetTexture(int stage, Texture texture)
		{
			this.texture = texture;
		}

		public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes)
		{
			stream = streamData;
		}

		/// <summary>
		/// Fills each triangle in the texture's colour and outlines it a shade darker, so that
		/// faces of one colour can be told apart. No depth buffer: later triangles cover earlier ones.
		/// </summary>
		public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primCount)
		{
			Color c = texture.Color;
			using (SolidBrush brush = new SolidBrush(c))
			using (Pen pen = new Pen(Color.FromArgb(c.R / 2, c.G / 2, c.B / 2)))
			{
				for (int t = 0; t < primCount; t++)
				{
					PointF[] corners = new PointF[3];
					bool seen = true;
					for (int i = 0; i < 3; i++)
					{
						int index = Convert.ToInt32(Indices.Data.GetValue(startIndex + 3 * t + i));
						seen &= Project(((CustomVertex.PositionNormalTextured)stream.Data.GetValue(baseVertex + index)).Position, out corners[i]);
					}
					if (seen)
					{
						Graphics.FillPolygon(brush, corners);
						Graphics.DrawPolygon(pen, corners);
					}
				}
			}
		}

		/// <summary>
		/// Where v lands on the back buffer through World x View x Projection; false when it lies
		/// behind the camera's near plane.
		/// </summary>
		internal bool Project(Vector3 v, out PointF point)
		{
			float[] p = (Transform.World * Transform.View * Transform.Projection).Transform(v);
			point = new PointF((p[0] / p[3] + 1) * backBuffer.Width / 2, (1 - p[1] / p[3]) * backBuffer.Height / 2);
			return p[2] >= 0 && p[3] > 0;
		}

		public void Dispose()
		{
			Graphics.Dispose();
			backBuffer.Dispose();
			Disposed = true;
		}
	}

	public class Sprite { }

	public class Font
	{
		Device device;
		System.Drawing.Font font;

		public Font(Device device, System.Drawing.Font font)
		{
			this.device = device;
			this.font = font;
		}

		public void DrawText(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color)
		{
			using (SolidBrush brush = new SolidBrush(color))
			{
				device.Graphics.DrawString(text, font, brush, rect.Location);
			}
		}
	}

	/// <summary>
	/// A text mesh is drawn as its text, at the projected position of its origin, in the diffuse
	/// colour of the device's material.
	/// </summary>
	public class Mesh
	{
		Device device;
		System.Drawing.Font font;
		string text;

		public static Mesh TextFromFont(Device device, System.Drawing.Font font, string text, float deviation, float extrusion)
		{
			return new Mesh { device = device, font = font, text = text };
		}

		public void DrawSubset(int attributeID)
		{
			PointF at;
			if (!device.Project(new Vector3(), out at)) return;
			using (SolidBrush brush = new SolidBrush(device.Material.Diffuse))
			{
				device.Graphics.DrawString(text, font, brush, at);
			}
		}
	}
}
