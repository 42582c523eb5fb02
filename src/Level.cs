using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using System.Windows.Forms;
using System.Drawing;

namespace Snake3D
{
	/// <summary>
	/// Cell size is 2x2, array is 40x30
	/// </summary>
	public partial class Level
	{
		public bool[,] used = new bool[40,30];

		Point[] startpoints = new Point[2];
		Direction[] directions = new Direction[2];
		Random rand = new Random();

		public Level(Levels lev)
		{
			FillLevel(lev);
		}

		/// <summary>
		/// Player 1 starts on the left heading right and Player 2 on the right heading left, on
		/// different rows. Level n puts 10n obstacles on free cells, never on a start cell nor on the
		/// five cells straight ahead of one.
		/// </summary>
		void FillLevel(Levels lev)
		{
			startpoints[0] = new Point(5, 10);
			directions[0] = Direction.Right;
			startpoints[1] = new Point(34, 19);
			directions[1] = Direction.Left;

			for (int placed = 0; placed < 10 * (int)lev; )
			{
				int x = rand.Next(40), y = rand.Next(30);
				if (used[x, y] || (y == startpoints[0].Y && x >= startpoints[0].X && x <= startpoints[0].X + 5)
					|| (y == startpoints[1].Y && x <= startpoints[1].X && x >= startpoints[1].X - 5)) continue;
				used[x, y] = true;
				placed++;
			}
		}

		public Point GetStartPoint(int index)
		{
			// A bad index gives Point.Empty here, but GetDir throws for the same index.
			if (index < 0 || index >= startpoints.Length) return Point.Empty;
			return startpoints[index];
		}

		public Direction GetDir(int index)
		{
			if (index < 0 || index >= directions.Length) throw new ArgumentException();
			return directions[index];
		}

		public void SetUsed(int x, int y)
		{
			// World coordinates are halved to 2x2 cells, so (5,7) gives cell (2,3). Integer
			// division truncates, so -1 also gives cell 0.
			x /= 2; y /= 2;

			if (x < 0 || y < 0 || x > 39 || y > 29) return;
			try
			{
				used[x, y] = true;
			}
			catch { }
		}

		public void SetUnused(int x, int y)
		{
			x /= 2; y /= 2;

			if (x < 0 || y < 0 || x > 39 || y > 29) return;
			try
			{
				used[x, y] = false;
			}
			catch { }
		}

		public bool isUsed(int x, int y)
		{
			x /= 2; y /= 2;

			// Anything outside the 40x30 grid counts as used, so the border acts as a wall.
			if (x < 0 || y < 0 || x > 39 || y > 29) return true;
			try
			{
				return used[x, y];
			}
			catch { return true; }
		}

		public void Reset(Levels lev)
		{
			// Every cell is cleared so that marks from the last round don't carry into the new
			// level.
			for (int x = 0; x < 40; x++)
			{
				for (int y = 0; y < 30; y++)
				{
					used[x, y] = false;
				}
			}

			FillLevel(lev);
		}

		/// <summary>
		/// Used as the exclusive upper bound of Random.Next, so level numbers run from 0 to 5.
		/// </summary>
		public static int numLevels = 6;
	}
}
