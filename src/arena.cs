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

		plane Plane;
		plane p2;
		plane p3;
		plane obstacle;


		Vector3[] obstacles = new Vector3[50];

		public static Vector3 ArenaCenter = new Vector3(40, 0, 30);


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

			// Each wall plane is drawn twice: p2 for the left and right walls, p3 for the front
			// and back.
			Plane.Render(Side.Bottom, ArenaCenter);
			p2.Render(Side.Left, ArenaCenter);
			p2.Render(Side.Right, ArenaCenter);
			p3.Render(Side.Front, ArenaCenter);
			p3.Render(Side.Back, ArenaCenter);
			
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
