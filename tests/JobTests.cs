using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX;
using Snake3D;
using Xunit;

// One form and one timer at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Snake3D.Tests
{
	/// <summary>
	/// The jobs of ../shared/JOBS.md, through Game as the player drives it: keys reach it through
	/// the form's key events, and each OnPaint is one frame.
	/// </summary>
	public class JobTests
	{
		internal static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		static void Call(object o, string method, object argument)
		{
			o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new[] { argument });
		}

		internal static void Press(Control c, Keys key) { Call(c, "OnKeyDown", new KeyEventArgs(key)); }
		internal static void Release(Control c, Keys key) { Call(c, "OnKeyUp", new KeyEventArgs(key)); }
		static void Frame(Game game) { Call(game, "OnPaint", null); }

		/// <summary>
		/// Holds the key for a frame, then lets it go for one; with step set, the snakes step in the first.
		/// </summary>
		static void Hold(Game game, Keys key, bool step = false)
		{
			Press(game, key);
			if (step) typeof(Game).GetField("UpdateTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, 1f);
			Frame(game);
			Release(game, key);
			Frame(game);
		}

		static Game NewGame()
		{
			// The game loads its textures from ..\..\, as when it runs from src/bin/Debug.
			Environment.CurrentDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "src", "bin", "Debug");
			return new Game();
		}

		/// <summary>
		/// A game past its intro, on the empty level so that nothing stands in the snakes' way.
		/// </summary>
		static Game Playing()
		{
			Game game = NewGame();
			Hold(game, Keys.Escape);
			Level level = (Level)Field(game, "level");
			level.Reset(Levels.Empty);
			foreach (Player p in Players(game)) p.Reset(level);
			return game;
		}

		static Player[] Players(Game game) { return (Player[])Field(game, "players"); }

		internal static Vector3 Head(Player p)
		{
			ArrayList trail = (ArrayList)Field(p, "trail");
			return (Vector3)trail[trail.Count - 1];
		}

		[Fact]
		public void StartBuildsEveryPartAndPlaysTheIntro()
		{
			using (Game game = NewGame())
			{
				foreach (string part in new[] { "input", "device", "font24", "intro", "arena", "level" })
					Assert.NotNull(Field(game, part));
				Frame(game);
				Assert.True((bool)Field(game, "IntroPlaying"));
			}
		}

		[Fact]
		public void EscapeSkipsTheIntro()
		{
			using (Game game = NewGame())
			{
				Hold(game, Keys.Escape);
				Assert.False((bool)Field(game, "IntroPlaying"));
				Assert.False(game.IsDisposed);
			}
		}

		[Fact]
		public void EachSnakeStepsAndTurnsWithItsOwnKeys()
		{
			using (Game game = Playing())
			{
				Player[] players = Players(game);
				Hold(game, Keys.W, true);
				Assert.Equal(new Vector3(10, 1, 22), Head(players[0]));
				Assert.Equal(new Vector3(66, 1, 38), Head(players[1]));
				Hold(game, Keys.Down, true);
				Assert.Equal(new Vector3(10, 1, 24), Head(players[0]));
				Assert.Equal(new Vector3(66, 1, 36), Head(players[1]));
			}
		}

		/// <summary>
		/// Player 1 turns left into the border, five cells away.
		/// </summary>
		static Game Crashed()
		{
			Game game = Playing();
			for (int i = 0; i < 6; i++) Hold(game, Keys.A, true);
			return game;
		}

		[Fact]
		public void ACrashEndsTheRoundWithAPointToTheOtherPlayer()
		{
			using (Game game = Crashed())
			{
				Assert.True((bool)Field(game, "GameFinished"));
				Assert.Equal(new[] { 0, 1 }, Players(game).Select(p => p.Score));
				Assert.Equal(new Vector3(0, 1, 20), Field(game, "ZoomInPoint"));
			}
		}

		[Fact]
		public void EnterAfterARoundStartsANewOneAndKeepsTheScores()
		{
			using (Game game = Crashed())
			{
				Hold(game, Keys.Enter);
				Assert.False((bool)Field(game, "GameFinished"));
				Assert.Equal(0f, Field(game, "zoom"));
				Player[] players = Players(game);
				Assert.Equal(new Vector3(10, 1, 20), Head(players[0]));
				Assert.Equal(1, players[1].Score);
				Level level = (Level)Field(game, "level");
				Vector3[] obstacles = (Vector3[])Field(Field(game, "arena"), "obstacles");
				Assert.Equal(level.used.Cast<bool>().Count(u => u), obstacles.Count(o => !o.Equals(new Vector3())));
				Hold(game, Keys.D, true);
				Assert.Equal(new Vector3(12, 1, 20), Head(players[0]));
			}
		}

		[Fact]
		public void EscapeDuringPlayQuits()
		{
			using (Game game = Playing())
			{
				Hold(game, Keys.Escape);
				Assert.True(game.IsDisposed);
				Assert.Null(Field(game, "device"));
			}
		}
	}
}
