/*
 * Runs a two-player 3D snake game in a full-screen Direct3D window, reading the keyboard through
 * DirectInput. The constructor sets up input and then graphics. OnPaint acts as the loop: on each
 * paint it reads the keys, steps the players on a fixed interval, draws either the intro or the
 * arena, and invalidates the form to ask for the next paint. Events drive the state changes: the
 * intro's Ready ends the intro, a player's onLost ends the round and starts a camera zoom, Return
 * restarts a finished round, and Escape skips the intro or shuts down.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

namespace Snake3D
{
	public partial class Game : System.Windows.Forms.Form
	{
		/// <summary>
		/// Windowed is set to the negation of this, so true gives an exclusive full-screen device
		/// at the fixed back buffer size set below.
		/// </summary>
		const bool FullScreen = true;
		const bool AntiAlias = true;
		const bool ShowFPS = true;

		Microsoft.DirectX.DirectInput.Device input = null;
		Microsoft.DirectX.Direct3D.Device device = null;

		Microsoft.DirectX.Direct3D.Font font12 = null;
		Microsoft.DirectX.Direct3D.Font font36 = null;
		Microsoft.DirectX.Direct3D.Font font24 = null;

		/// <summary>
		/// Seconds that UpdateTime must exceed before the players take one step, so 0.25 gives
		/// about four steps a second.
		/// </summary>
		float speed = 0.25f;

		/// <summary>
		/// ElapsedTime is read in Render or RenderIntro, after OnPaint has already added the
		/// previous value to UpdateTime, so each frame counts the time of the frame before it.
		/// </summary>
		float ElapsedTime = 0;
		float UpdateTime = 0;
		float AppTime;

		Player[] players = new Player[2];
		
		Intro intro;
		Arena arena;

		EventKey Escape;
		EventKey Return;

		bool IntroPlaying = true;
		bool GameFinished = false;

		Level level;

		Random rnd = new Random(Environment.TickCount);

		Vector3 ZoomInPoint;

		/// <summary>
		/// This is the camera's resting eye, 55 above ArenaCenter (40,0,30) and 45 in front of it
		/// along z, and the game-over zoom lerps away from it.
		/// </summary>
		public static Vector3 CamPos = new Vector3(40, 55, -15);

		Vector3 UpVector;

		/// <summary>
		/// Fraction of the way from CamPos to ZoomInPoint, set back to 0 by RestartGame.
		/// </summary>
		float zoom = 0;

		static void Main()
		{
			using (Game g = new Game())
			{
				g.Show();
				Application.Run(g);
			}
		}

		public Game()
		{
			this.Size = new Size(800, 600);

			// don't erase background, this saves a lot of flickering
			this.StartPosition = FormStartPosition.CenterScreen;
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.Opaque, true);

			// init input
			InitializeInput();

			InitializeGraphics();
		}


		void InitializeInput()
		{
			// NonExclusive with Background lets the keyboard be read while the window is not in
			// the foreground, and other applications can still read it.
			CooperativeLevelFlags cooperativeLevel =
				// take input from Windows and send to device
				CooperativeLevelFlags.NonExclusive |
				CooperativeLevelFlags.Background;

			// initialize input device
			input = new Microsoft.DirectX.DirectInput.Device(SystemGuid.Keyboard);
			input.SetCooperativeLevel(this, cooperativeLevel);
			// The device must be acquired before GetCurrentKeyboardState can return data.
			input.Acquire();

			Escape = new EventKey(Key.Escape, input);
			// Both keys act on release, so a held key fires only once.
			Escape.KeyUp += new EventHandler(Escape_KeyUp);

			Return = new EventKey(Key.Return, input);
			Return.KeyUp += new EventHandler(Return_KeyUp);


		}

		void GetInput()
		{
			// get our current state
			// The players steer from this one snapshot, while Escape and Return each poll the
			// keyboard separately inside Process.
			KeyboardState state = input.GetCurrentKeyboardState();

			Return.Process();
			// Escape comes last, because quitting releases the keyboard.
			Escape.Process();

			for (int i = 0; i < players.Length; ++i)
			{
				// Each player picks its own bound keys out of the shared snapshot.
				players[i].CheckKeys(state);
			}
		}


		protected void InitializeGraphics()
		{
			// create our device
			// now let's describe our device
			Cursor.Hide();
			Microsoft.DirectX.Direct3D.PresentParameters presentParams = new Microsoft.DirectX.Direct3D.PresentParameters();
			presentParams.Windowed = !FullScreen;
			presentParams.SwapEffect = Microsoft.DirectX.Direct3D.SwapEffect.Discard;
			presentParams.EnableAutoDepthStencil = true;
			presentParams.AutoDepthStencilFormat = Microsoft.DirectX.Direct3D.DepthFormat.D16;
			presentParams.BackBufferCount = 1;
			presentParams.BackBufferFormat = Microsoft.DirectX.Direct3D.Format.X8R8G8B8;
			presentParams.BackBufferWidth = 1280;
			presentParams.BackBufferHeight = 1024;
			int result;
			int qualityLevel = 0;

			// Later supported types overwrite earlier ones, so the highest multisample type the
			// adapter reports for its current display format is kept, with its highest quality.
			for (int i = 0; i < 16; i++)
			{
				if (Microsoft.DirectX.Direct3D.Manager.CheckDeviceMultiSampleType(0, Microsoft.DirectX.Direct3D.DeviceType.Hardware,
					Microsoft.DirectX.Direct3D.Manager.Adapters[0].CurrentDisplayMode.Format, false, (MultiSampleType)i, out result, out qualityLevel))
				{
					presentParams.MultiSample = (MultiSampleType)i;
					// The adapter reports a count of quality levels, and the valid indices run
					// from 0 to that count minus one.
					presentParams.MultiSampleQuality = qualityLevel - 1;
				}
			}

			// now create it as we normally would
			device = new Microsoft.DirectX.Direct3D.Device(0, Microsoft.DirectX.Direct3D.DeviceType.Hardware, this,
				CreateFlags.HardwareVertexProcessing | CreateFlags.PureDevice,
				presentParams);

			device.RenderState.CullMode = Cull.None;

			// create our fonts
			font12 = new Microsoft.DirectX.Direct3D.Font(device, new System.Drawing.Font("Arial", 12.0f));
			font24 = new Microsoft.DirectX.Direct3D.Font(device, new System.Drawing.Font("Arial", 24.0f));
			font36 = new Microsoft.DirectX.Direct3D.Font(device, new System.Drawing.Font("Arial", 36f, FontStyle.Bold));

			// Uses a 90 degree field of view with the form's aspect ratio, and geometry nearer
			// than 1 or farther than 200 is clipped.
			device.Transform.Projection = Matrix.PerspectiveFovLH((float)Math.PI / 2, (float)this.Width / this.Height, 1f, 200f);

			// rnd.Next(6) yields 0 to 5, and level n holds 10n obstacles, so there are at most 50,
			// exactly the number of slots Arena keeps.
			level = new Level((Levels)rnd.Next(Level.numLevels));

			// Textures load from a path two directories above the working directory. WASD steers
			// the first player and the arrow keys steer the second.
			players[0] = new Player(device, Key.W, Key.S, Key.A, Key.D, TextureLoader.FromFile(device, @"..\..\tex3.bmp"), level, "Player 1", 0);
			players[1] = new Player(device, Key.UpArrow, Key.DownArrow, Key.LeftArrow, Key.RightArrow, TextureLoader.FromFile(device, @"..\..\tex1.bmp"), level, "Player 2", 1);

			for (int i = 0; i < players.Length; i++)
			{
				players[i].onLost += new lost(Playerlost);
			}

			device.SamplerState[0].MagFilter = TextureFilter.Anisotropic;
			device.SamplerState[0].MinFilter = TextureFilter.Anisotropic;

			intro = new Intro(device, "Snake 3D");

			// The intro's clock starts from the same absolute timer that RenderIntro later passes
			// to intro.Render.
			intro.Start(DXUtil.Timer(DirectXTimer.GetAbsoluteTime));
			intro.Ready += new Finished(IntroFinished);

			arena = new Arena(device, TextureLoader.FromFile(device, @"..\..\tex4.bmp"), level);
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			GetInput();

			// For example, at 60 frames a second UpdateTime passes 0.25 around the 16th frame, the
			// players step, and the count restarts at 0.
			if (UpdateTime > speed)
			{
				for (int i = 0; i < players.Length; i++)
				{
					players[i].Update();
				}

				UpdateTime = 0;

			}

			if (IntroPlaying)
			{
				RenderIntro();
			}
			else
			{
				if (!GameFinished)
				{
					// UpdateTime grows only while a round is running. During the intro the players
					// stay still, and after a loss at most one more step happens.
					UpdateTime += ElapsedTime;
				}
				Render();
			}
			// Invalidating from inside OnPaint queues another paint, so frames are drawn
			// continuously.
			this.Invalidate();
		}

		protected void Render()
		{
			// Escape can dispose and null the device during GetInput, and that same paint still
			// reaches Render, so this guard is needed.
			if (device == null || device.Disposed) return;
			// Each call to the elapsed timer restarts it, so this is the time since the previous
			// frame's call, whichever renderer made it.
			ElapsedTime = DXUtil.Timer(DirectXTimer.GetElapsedTime);
			AppTime = DXUtil.Timer(DirectXTimer.GetAbsoluteTime);

			device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.Black, 1.0f, 0);
			device.BeginScene();

			for (int i = 0; i < players.Length; i++)
			{
				// Scores stack down the top left in 24-pixel rows, with player 0 at y 3 and player
				// 1 at y 27.
				font24.DrawText(null, string.Format("{0} : {1}", players[i].Name, players[i].Score), new Rectangle(3, i * 24 + 3, 0, 0),
					DrawTextFormat.NoClip, Color.Blue);
			}

			arena.Render();
			
			// Arena.Render leaves its own material and gray ambient set, so the players' drawing
			// state is set again here.
			device.VertexFormat = CustomVertex.PositionTextured.Format;

			Material mat = new Material();

			mat.Diffuse = Color.White;
			mat.Ambient = Color.White;

			device.Material = mat;

			device.RenderState.Ambient = Color.DarkGray;

			device.RenderState.CullMode = Cull.None;

			for (int i = 0; i < players.Length; i++)
			{
				players[i].Render();
			}
			
			if (GameFinished)
			{
				font36.DrawText(null, "The game has finished", new Rectangle(this.Width/2 - 275, this.Height/2 - 60, 0, 0), DrawTextFormat.NoClip, Color.Chartreuse);
				font24.DrawText(null, "Press Escape to quit, Enter to start again", new Rectangle(this.Width/2 - 300, this.Height/2, 0, 0), DrawTextFormat.NoClip, Color.Silver);

				// zoom rises 0.01 per frame and stops once it reaches 0.9, after about 90 frames,
				// so the eye halts short of ZoomInPoint and never lands on the point it looks at.
				if (zoom < 0.9f)
				{
					zoom += 0.01f;
				}

				device.Transform.View = Matrix.LookAtLH(Vector3.Lerp(CamPos, ZoomInPoint, zoom), ZoomInPoint, UpVector);
			}
			device.EndScene();
			device.Present();
		}

		protected void RenderIntro()
		{
			if (device == null) return;

			ElapsedTime = DXUtil.Timer(DirectXTimer.GetElapsedTime);
			AppTime = DXUtil.Timer(DirectXTimer.GetAbsoluteTime);

			device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.Black, 1.0f, 0);
			device.BeginScene();

			intro.Render(AppTime);

			device.EndScene();
			device.Present();
		}

		void IntroFinished(bool finished)
		{
			// Intro.Stop passes true, which ends the intro and aims the camera from CamPos at the
			// arena centre.
			IntroPlaying = !finished;
			device.Transform.View = Matrix.LookAtLH(CamPos, Arena.ArenaCenter, new Vector3(0,1,0));
		}

		void Escape_KeyUp(object sender, EventArgs e)
		{
			if(IntroPlaying)
			{
				// Stopping the intro raises Ready, which leads to IntroFinished rather than
				// quitting.
				intro.Stop();
			}
			else 
			{
				
				if(input != null)
				{
					// Input is released before the device is destroyed and the form closed.
					// Setting both to null lets the later checks in this frame skip them.
					input.Unacquire();
					input.Dispose();
					input = null;
				}
				if(device != null)
				{
					device.Dispose();
					device = null;
				}
				Close();
			}
		}

		void Return_KeyUp(object sender, EventArgs e)
		{
			if(GameFinished)
			{
				RestartGame();
			}
		}

		/// <summary>
		/// A loss ends the round: every other player scores, and the camera zooms toward the crash.
		/// </summary>
		void Playerlost(Player player, Vector3 location)
		{
			for (int i = 0; i < players.Length; i++)
			{
				if (players[i] != player) players[i].Score++;
			}
			GameFinished = true;
			ZoomInPoint = location;
			UpVector = new Vector3(0, 1, 0);
		}

		private void RestartGame()
		{
			// The same Level object is refilled in place, and the players and arena rebuild from
			// it below.
			level.Reset((Levels)rnd.Next(Level.numLevels));
			for(int i = 0; i < players.Length; i++)
			{
				players[i].Reset(level);
			}
			arena.ResetObstacles(level);
			GameFinished = false;
			zoom = 0;
			// This is needed because Render sets the view only while a round is finished, so
			// without it the zoomed view would stay.
			device.Transform.View = Matrix.LookAtLH(CamPos, Arena.ArenaCenter, new Vector3(0,0,1));
		}
	}
}
