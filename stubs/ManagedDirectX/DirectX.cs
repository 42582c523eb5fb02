// Stand-in for Managed DirectX 9 (Microsoft.DirectX), which is Windows-only: only the vector and
// matrix members that Snake3D calls, in Direct3D's conventions (row vectors, left-handed).
using System;

namespace Microsoft.DirectX
{
	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z)
		{
			X = x; Y = y; Z = z;
		}

		public static Vector3 Lerp(Vector3 left, Vector3 right, float amount)
		{
			return new Vector3(left.X + (right.X - left.X) * amount, left.Y + (right.Y - left.Y) * amount, left.Z + (right.Z - left.Z) * amount);
		}
	}

	public struct Matrix
	{
		// The 16 elements row by row; a Matrix that has none is the identity.
		float[] m;

		Matrix(params float[] elements)
		{
			m = elements;
		}

		internal float this[int row, int column]
		{
			// In this stub a Matrix with no elements, as default(Matrix) gives, reads as the
			// identity and multiplies as one; in Managed DirectX, Matrix is a struct of sixteen
			// floats, so its default is all zeros, and the identity comes from Matrix.Identity.
			get { return m == null ? (row == column ? 1 : 0) : m[row * 4 + column]; }
		}

		public static Matrix operator *(Matrix left, Matrix right)
		{
			float[] r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++)
						r[i * 4 + j] += left[i, k] * right[k, j];
			return new Matrix(r);
		}

		/// <summary>
		/// The row vector (v, 1) times this matrix: x, y, z and w.
		/// </summary>
		internal float[] Transform(Vector3 v)
		{
			float[] r = new float[4];
			for (int j = 0; j < 4; j++)
				r[j] = v.X * this[0, j] + v.Y * this[1, j] + v.Z * this[2, j] + this[3, j];
			return r;
		}

		public static Matrix RotationX(float angle)
		{
			float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
			return new Matrix(1, 0, 0, 0, 0, c, s, 0, 0, -s, c, 0, 0, 0, 0, 1);
		}

		public static Matrix RotationY(float angle)
		{
			float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
			return new Matrix(c, 0, -s, 0, 0, 1, 0, 0, s, 0, c, 0, 0, 0, 0, 1);
		}

		public static Matrix RotationZ(float angle)
		{
			float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
			return new Matrix(c, s, 0, 0, -s, c, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
		}

		public static Matrix Translation(float x, float y, float z)
		{
			return new Matrix(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1);
		}

		public static Matrix Translation(Vector3 v)
		{
			return Translation(v.X, v.Y, v.Z);
		}

		public static Matrix Scaling(Vector3 v)
		{
			return new Matrix(v.X, 0, 0, 0, 0, v.Y, 0, 0, 0, 0, v.Z, 0, 0, 0, 0, 1);
		}

		public static Matrix LookAtLH(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
		{
			Vector3 z = Normalize(new Vector3(cameraTarget.X - cameraPosition.X, cameraTarget.Y - cameraPosition.Y, cameraTarget.Z - cameraPosition.Z));
			Vector3 x = Normalize(Cross(cameraUpVector, z));
			Vector3 y = Cross(z, x);
			return new Matrix(x.X, y.X, z.X, 0, x.Y, y.Y, z.Y, 0, x.Z, y.Z, z.Z, 0,
				-Dot(x, cameraPosition), -Dot(y, cameraPosition), -Dot(z, cameraPosition), 1);
		}

		public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
		{
			float h = 1 / (float)Math.Tan(fieldOfViewY / 2), q = zfarPlane / (zfarPlane - znearPlane);
			return new Matrix(h / aspectRatio, 0, 0, 0, 0, h, 0, 0, 0, 0, q, 1, 0, 0, -q * znearPlane, 0);
		}

		static float Dot(Vector3 a, Vector3 b)
		{
			return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
		}

		static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}

		static Vector3 Normalize(Vector3 a)
		{
			float length = (float)Math.Sqrt(Dot(a, a));
			return new Vector3(a.X / length, a.Y / length, a.Z / length);
		}
	}
}
