/*
 * Draws textured cube faces from one stored quad. The constructor fills a managed vertex buffer
 * with a downward-facing quad of the given size and an index buffer with its two triangles. Each
 * Render binds texture, vertices and indices, then for each requested face sets a world matrix
 * that rotates the quad about the box centre and translates it to pos before drawing. The first
 * overload also sets a position, normal and texture vertex format and restores the old one
 * afterwards; the second scales the quad first.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

namespace Snake3D
{
	public class plane
	{
		/// <summary>
		/// Four corners shared by every face; Render only changes the world matrix between draws.
		/// </summary>
		VertexBuffer vb;
		IndexBuffer ib;
		Microsoft.DirectX.Direct3D.Device device;
		Microsoft.DirectX.Direct3D.Texture tex;

		/// <summary>
		/// Builds the bottom face of a box of the given size centred on the origin, the quad
		/// that Render turns into every face.
		/// </summary>
		public plane(Microsoft.DirectX.Direct3D.Device device, Microsoft.DirectX.Direct3D.Texture tex, Vector3 size)
		{
			this.device = device;
			this.tex = tex;

			// Negative y puts the quad at the bottom of the box with its normal pointing down, and
			// the rotations in Render carry both outward.
			float x = size.X / 2, y = -size.Y / 2, z = size.Z / 2;
			Vector3 normal = new Vector3(0, -1, 0);
			vb = new VertexBuffer(typeof(CustomVertex.PositionNormalTextured), 4, device, Usage.WriteOnly,
				CustomVertex.PositionNormalTextured.Format, Pool.Managed);
			// Texture coordinates span 0 to 1, so each face shows the whole texture.
			vb.SetData(new CustomVertex.PositionNormalTextured[] {
				new CustomVertex.PositionNormalTextured(new Vector3(-x, y, -z), normal, 0, 0),
				new CustomVertex.PositionNormalTextured(new Vector3(x, y, -z), normal, 1, 0),
				new CustomVertex.PositionNormalTextured(new Vector3(x, y, z), normal, 1, 1),
				new CustomVertex.PositionNormalTextured(new Vector3(-x, y, z), normal, 0, 1) }, 0, LockFlags.None);

			ib = new IndexBuffer(typeof(short), 6, device, Usage.WriteOnly, Pool.Managed);
			// Two triangles, 0-1-2 and 0-2-3, cover the quad.
			ib.SetData(new short[] { 0, 1, 2, 0, 2, 3 }, 0, LockFlags.None);
		}

		public void Render(Side s, Vector3 pos)
		{
			device.SetTexture(0, tex);
			device.SetStreamSource(0, vb, 0);
			device.Indices = ib;

			// Saved so the last line can put back whatever format the caller had set.
			VertexFormats oldFormat = device.VertexFormat;
			device.VertexFormat = VertexFormats.Position | VertexFormats.Texture1 | VertexFormats.Normal;
			// For size 2 the quad sits at y=-1: RotationX(π) carries it to y=1, RotationX(±π/2) to
			// z=∓1 and RotationZ(±π/2) to x=±1, with normals still pointing outward. Rotation
			// comes before translation in each product, so faces turn about the centre and are
			// then moved to pos.
			if (s == Side.All)
			{
				device.Transform.World = Matrix.RotationX((float)Math.PI) * Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);

				device.Transform.World = Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
				device.Transform.World = Matrix.RotationX((float)Math.PI / 2) * Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
				device.Transform.World = Matrix.RotationX((float)-Math.PI / 2) * Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);

				device.Transform.World = Matrix.RotationZ((float)Math.PI / 2) * Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
				device.Transform.World = Matrix.RotationZ((float)-Math.PI / 2) * Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
			}
			// Picks the one matrix for a single face, using the same rotations as above.
			switch (s)
			{
				case Side.Left:
					device.Transform.World = Matrix.RotationZ((float)-Math.PI / 2) * Matrix.Translation(pos);
					break;

				case Side.Right:
					device.Transform.World = Matrix.RotationZ((float)Math.PI / 2) * Matrix.Translation(pos);
					break;

				case Side.Top:
					device.Transform.World = Matrix.RotationX((float)Math.PI) * Matrix.Translation(pos);
					break;

				case Side.Bottom:
					device.Transform.World = Matrix.Translation(pos);
					break;

				case Side.Front:
					device.Transform.World = Matrix.RotationX((float)Math.PI / 2) * Matrix.Translation(pos);
					break;

				case Side.Back:
					device.Transform.World = Matrix.RotationX((float)-Math.PI / 2) * Matrix.Translation(pos);
					break;
			}

			// All has already drawn its six faces, so only a single face is drawn here.
			if (s != Side.All)
			{
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
			}
			device.VertexFormat = oldFormat;
		}

		/// <summary>
		/// Draws the same faces as the other overload, but Scaling(size) comes first in every
		/// product, so the quad is stretched in its own axes before it is turned and moved. With a
		/// size-2 quad, size (3,1,1) gives a bottom face 6 wide. This overload leaves the device's
		/// vertex format as it finds it.
		/// </summary>
		public void Render(Side s, Vector3 pos, Vector3 size)
		{
			device.SetTexture(0, tex);
			device.SetStreamSource(0, vb, 0);
			device.Indices = ib;
			if (s == Side.All)
			{
				// Because scaling happens before rotation, size.Y rather than size.X sets how far
				// a RotationZ face sits from the centre: size (1,2,1) puts the right face at x=2.
				device.Transform.World = Matrix.Scaling(size) * Matrix.RotationX((float)Math.PI) * Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);

				device.Transform.World = Matrix.Scaling(size) * Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
				device.Transform.World = Matrix.Scaling(size) * Matrix.RotationX((float)Math.PI / 2) * Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
				device.Transform.World = Matrix.Scaling(size) * Matrix.RotationX((float)-Math.PI / 2) * Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);

				device.Transform.World = Matrix.Scaling(size) * Matrix.RotationZ((float)Math.PI / 2) * Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
				device.Transform.World = Matrix.Scaling(size) * Matrix.RotationZ((float)-Math.PI / 2) * Matrix.Translation(pos);
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
			}
			switch (s)
			{
				case Side.Left:
					device.Transform.World = Matrix.Scaling(size) * Matrix.RotationZ((float)-Math.PI / 2) * Matrix.Translation(pos);
					break;

				case Side.Right:
					device.Transform.World = Matrix.Scaling(size) * Matrix.RotationZ((float)Math.PI / 2) * Matrix.Translation(pos);
					break;

				case Side.Top:
					device.Transform.World = Matrix.Scaling(size) * Matrix.RotationX((float)Math.PI) * Matrix.Translation(pos);
					break;

				case Side.Bottom:
					device.Transform.World = Matrix.Scaling(size) * Matrix.Translation(pos);
					break;

				case Side.Front:
					device.Transform.World = Matrix.Scaling(size) * Matrix.RotationX((float)Math.PI / 2) * Matrix.Translation(pos);
					break;

				case Side.Back:
					device.Transform.World = Matrix.Scaling(size) * Matrix.RotationX((float)-Math.PI / 2) * Matrix.Translation(pos);
					break;
			}

			if (s != Side.All)
			{
				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 4, 0, 2);
			}
		}
	}
}
