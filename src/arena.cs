using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;

namespace Snake3D
{
	public partial class Arena
	{
		Texture tex;
		Device device;

		Material mat;

		plane floor;
		plane sideWall;
		plane endWall;
		plane obstacle;


		Vector3[] obstacles = new Vector3[50];

		public static Vector3 ArenaCenter = new Vector3(40, 0, 30);

		public Arena(Device device, Texture tex, Level level)
		{
			this.device = device;
			this.tex = tex;

			mat = new Material();
			mat.Diffuse = Color.White;
			mat.Ambient = Color.White;

			// The 80x60 floor lies at y = 0 under ArenaCenter. Render turns sideWall into the left
			// and right walls at x = 0 and x = 80, and endWall into the front and back walls at
			// z = 0 and z = 60, each 4 high.
			floor = new plane(device, tex, new Vector3(80, 0, 60));
			sideWall = new plane(device, tex, new Vector3(4, 80, 60));
			endWall = new plane(device, tex, new Vector3(80, 60, 4));
			obstacle = new plane(device, tex, new Vector3(2, 2, 2));

			ResetObstacles(level);
		}

		/// <summary>
		/// Puts an obstacle on each used cell of the level, where Player places its cubes, and the
		/// slots left over back to the zero vector.
		/// </summary>
		public void ResetObstacles(Level level)
		{
			int n = 0;
			for (int x = 0; x < 40; x++)
			{
				for (int y = 0; y < 30; y++)
				{
					if (level.used[x, y] && n < obstacles.Length)
					{
						obstacles[n++] = new Vector3(2 * x, 1, 2 * y);
					}
				}
			}
			while (n < obstacles.Length)
			{
				obstacles[n++] = new Vector3();
			}
		}


		public void Render()
		{
			device.Material = mat;

			device.RenderState.Ambient = Color.Gray;

			// add a light source for our device 
			device.Lights[0].Direction = new Vector3(0, 3, 1);
			device.Lights[0].Ambient = Color.Gray;
			device.Lights[0].Diffuse = Color.White;
			device.Lights[0].Update();
			device.Lights[0].Enabled = true;

			// Each wall plane is drawn twice: sideWall for the left and right walls, endWall for
			// the front and back.
			floor.Render(Side.Bottom, ArenaCenter);
			sideWall.Render(Side.Left, ArenaCenter);
			sideWall.Render(Side.Right, ArenaCenter);
			endWall.Render(Side.Front, ArenaCenter);
			endWall.Render(Side.Back, ArenaCenter);
			
			// All 50 slots are drawn. Any slot never set stays at the zero vector.
			for (int i = 0; i < obstacles.Length; i++)
			{
				obstacle.Render(Side.All, obstacles[i]);
			}

			// Light 0 is off again, so the players are lit only by ambient light.
			device.Lights[0].Enabled = false;
		}

	}
}
