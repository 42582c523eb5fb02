/*
 * Plays a timed title animation of 3D text and reports its end through the Ready event. Start
 * records the start time and lights the scene, and Render is then called each frame with the
 * absolute time. For the first 5 seconds a thin mesh flies past a fixed camera, and after that a
 * deep mesh stands still while the camera moves. Past 8 seconds Render calls Stop, which turns
 * light 0 off and raises Ready with true, and it does so again on every later call.
 */
using System;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using System.Windows.Forms;
using System.Drawing;
namespace Snake3D
{
	public partial class Intro
	{
		Mesh flyingText;
		Mesh deepText;
		Microsoft.DirectX.Direct3D.Device device;

		float StartTime;

		Material mat;
		Material deepMat;

		public event Finished Ready;

		public Intro(Microsoft.DirectX.Direct3D.Device device, string text)
		{
			this.device = device;

			// The flying text is thin; the deep text is 8 deep, to be seen along its length.
			System.Drawing.Font font = new System.Drawing.Font("Arial", 36f, FontStyle.Bold);
			flyingText = Mesh.TextFromFont(device, font, text, 0.01f, 0.4f);
			deepText = Mesh.TextFromFont(device, font, text, 0.01f, 8f);

			mat = new Material();
			mat.Diffuse = Color.Gold;
			mat.Ambient = Color.Gold;
			deepMat = new Material();
			deepMat.Diffuse = Color.OrangeRed;
			deepMat.Ambient = Color.OrangeRed;
		}

		public void Start(float time)
		{
			StartTime = time;

			device.Lights[0].Diffuse = Color.Gray;
			device.Lights[0].Direction = new Vector3(0, -1, 1);
			device.Lights[0].Ambient = Color.DarkGray;
			device.Lights[0].Update();
			device.Lights[0].Enabled = true;
		}

		public void Render(float time)
		{
			// With black global ambient, the text is shaded by light 0 as set in Start.
			device.RenderState.Ambient = Color.Black;

			// Culling is off so the spinning text stays visible from behind.
			device.RenderState.CullMode = Cull.None;
			
			device.Material = mat;

			// During the first 5 seconds the flying text spins by the elapsed time squared and slides
			// from (-12,0,12) to (3,0,-8).
			if (time - StartTime < 5)
			{
				device.Transform.View = Matrix.LookAtLH(new Vector3(0, 0, -6), new Vector3(), new Vector3(0, 1, 0));
				device.Transform.World = Matrix.RotationY((time - StartTime) * (time - StartTime))
					* Matrix.Translation(-12 + (time - StartTime) * 3, 0, 12 - (time - StartTime) * 4);

				// draw our mesh to the screen
				flyingText.DrawSubset(0);
			}
			else
			{
				device.Material = deepMat;

				device.Transform.World = Matrix.Translation(0,0,0);

				// The eye backs away as time passes, 2 units in front at 5 seconds and 14 at 8,
				// while the eye and the target sway sideways with sin(2t).
				device.Transform.View = Matrix.LookAtLH(
					new Vector3((float) Math.Sin(time * 2) + 2,0.6f, -4 * (time -StartTime -4.5f))
					, new Vector3(2 * (float) Math.Sin(time * 2) + 2,0.6f,0), new Vector3(0,1,0));

				deepText.DrawSubset(0);
			}


			if (time - StartTime > 8)
			{
				Stop();
			}
		 }

		public void Stop()
		{
			device.Lights[0].Enabled = false;
			if (Ready != null) Ready(true);
		}

	}
}
