/*
 * Keeps one snake as a list of cube centres on a Level's grid, with cells addressed by world X and
 * Z. Update steps the head two units along the heading, marks the new cell used or raises onLost
 * if it is taken, and frees the oldest cell once the trail passes 20 cubes. CheckKeys sets the
 * heading from the keyboard, Reset reloads heading and start from the level, and Render draws each
 * cube with one shared plane.
 */
using System.Collections.Generic;
using Microsoft.DirectX.Direct3D;
using System.Collections;
using Microsoft.DirectX;
using System.Drawing;
using Microsoft.DirectX.DirectInput;

namespace Snake3D
{
	/// <summary>
	/// Gets the losing player and its head position.
	/// </summary>
	public delegate void lost(Player player, Vector3 location);
	public class Player
	{
		/// <summary>
		/// The oldest cube is at index 0 and the head is at the end.
		/// </summary>
		ArrayList trail;
		int TrailLength;
		Microsoft.DirectX.Direct3D.Device device;
		Key Up = Key.Up;
		Key Down = Key.Down;
		Key Right = Key.Right;
		Key Left = Key.Left;
		Microsoft.DirectX.Direct3D.Texture tex;
		/// <summary>
		/// At most one of Xdir and Ydir is nonzero, each being -1, 0 or 1; Ydir steps along world
		/// Z.
		/// </summary>
		int Xdir = 0;
		int Ydir = 0;
		plane Plane;
		Microsoft.DirectX.Direct3D.Material mat;
		Level level;
		public event lost onLost;
		Point StartPoint;

		public Player(Microsoft.DirectX.Direct3D.Device device, Key up, Key down, Key left, Key right, Texture tex, Level level, string name, int index)
		{
			this.device = device;
			Up = up;
			Down = down;
			Left = left;
			Right = right;
			this.tex = tex;
			this.level = level;
			Name = name;
			this.index = index;

			trail = new ArrayList();
			TrailLength = 20;
			mat = new Material();
			mat.Diffuse = Color.White;
			mat.Ambient = Color.White;
			// Size 2 matches the two-unit step in Update, so neighbouring cubes touch.
			Plane = new plane(device, tex, new Vector3(2, 2, 2));

			// Runs last because it needs trail, level and index already set.
			Reset(level);
		}

		public void Render()
		{
			device.Material = mat;
			device.Lights[0].Direction = new Vector3(0, 3f, 1);
			device.Lights[0].Ambient = Color.Gray;
			device.Lights[0].Diffuse = Color.White;
			device.Lights[0].Update();
			device.Lights[0].Enabled = true;
			foreach (Vector3 v in trail)
			{
				Plane.Render(Side.All, v);
			}
			device.Lights[0].Enabled = false;
		}
		public void Update()
		{
			// With Xdir=1, a head at (4,1,6) tests cell (6,6).
			Vector3 v = (Vector3)trail[trail.Count - 1];
			if (!level.isUsed((int)v.X + 2 * Xdir, (int)v.Z + 2 * Ydir))
			{
				trail.Add(new Vector3(v.X + 2 * Xdir, 1f, v.Z + 2 * Ydir));
				level.SetUsed((int)v.X + 2 * Xdir, (int)v.Z + 2 * Ydir);
			}
			else
			{
				if (onLost != null)
					onLost(this, (Vector3)trail[trail.Count - 1]);
			}
			// Once the trail is longer than the limit, the oldest cube is dropped and its cell is
			// freed.
			if (trail.Count > TrailLength)
			{
				// Reads trail[0] before Remove drops it.
				level.SetUnused((int)((Vector3)trail[0]).X, (int)((Vector3)trail[0]).Z);
				trail.Remove(trail[0]);
			}
		}
		public string Name;
		public int Score;
		/// <summary>
		/// Later checks win, so holding Left and Right together gives Right.
		/// </summary>
		public void CheckKeys(KeyboardState state)
		{
			if (state[Up])
			{
				Ydir = 1;
				Xdir = 0;
			}
			if (state[Down])
			{
				Ydir = -1;
				Xdir = 0;
			}
			if (state[Left])
			{
				Xdir = -1;
				Ydir = 0;
			}
			if (state[Right])
			{
				Xdir = 1;
				Ydir = 0;
			}
		}
		int index;
		public void Reset(Level lev)
		{
			trail.Clear();
			Xdir = 0;
			Ydir = 0;
			if (level.GetDir(index) == Direction.Left)
			{
				Xdir = -1;
			}
			if (level.GetDir(index) == Direction.Right)
			{
				Xdir = 1;
			}
			if (level.GetDir(index) == Direction.Up)
			{
				Ydir = 1;
			}
			if (level.GetDir(index) == Direction.Down)
			{
				Ydir = -1;
			}
			// A grid start of (3,5) becomes world position (6,1,10).
			trail.Add(new Vector3(level.GetStartPoint(index).X * 2, 1, level.GetStartPoint(index).Y * 2));
		}
	}
}
