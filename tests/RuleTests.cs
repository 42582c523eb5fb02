/*
 * Checks the rules under Snake3D's jobs one class at a time, without a Game: Intro timing, Player
 * trails and losses, Level cells and obstacles, EventKey polling and the DXUtil clock. Each test
 * gets a fresh form, a stub Direct3D device that draws into it, and a keyboard device bound to the
 * form's key events and acquired. Key presses sent to the form through JobTests.Press and Release
 * therefore show up in EventKey. Players built here move only when Update is called, one step of
 * two units per call.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Xunit;

namespace Snake3D.Tests
{
	/// <summary>
	/// The rules that the jobs rest on.
	/// </summary>
	public class RuleTests : IDisposable
	{
		Form form = new Form();
		Microsoft.DirectX.Direct3D.Device device;
		Microsoft.DirectX.DirectInput.Device input = new Microsoft.DirectX.DirectInput.Device(SystemGuid.Keyboard);

		public RuleTests()
		{
			device = new Microsoft.DirectX.Direct3D.Device(0, DeviceType.Hardware, form, CreateFlags.HardwareVertexProcessing, new PresentParameters());
			// Binding hooks the form's KeyDown and KeyUp events, and acquiring is needed because
			// the stub keyboard throws from GetCurrentKeyboardState until it is acquired.
			input.SetCooperativeLevel(form, CooperativeLevelFlags.NonExclusive);
			input.Acquire();
		}

		public void Dispose()
		{
			form.Dispose();
		}

		Player NewPlayer(Level level)
		{
			return new Player(device, Key.W, Key.S, Key.A, Key.D, null, level, "Player 1", 0);
		}

		[Fact]
		public void TheIntroIsReadyAfterEightSeconds()
		{
			Intro intro = new Intro(device, "Snake 3D");
			int ready = 0;
			intro.Ready += finished => ready++;
			// Start at 100 with Ready due after eight seconds puts the deadline at 108, so 107.9
			// must not raise it and 108.1 must raise it exactly once.
			intro.Start(100);
			intro.Render(107.9f);
			Assert.Equal(0, ready);
			intro.Render(108.1f);
			Assert.Equal(1, ready);
		}

		[Fact]
		public void TheTrailKeepsItsLengthAndDropsTheOldestCube()
		{
			Level level = new Level(Levels.Empty);
			Player player = NewPlayer(level);
			// Twenty-five steps of two units end the head at 60, so it started at 10; a trail of
			// 20 cubes two units apart then runs from 22 to 60, and the cell at 20 has been handed
			// back to the level.
			for (int i = 0; i < 25; i++) player.Update();
			ArrayList trail = (ArrayList)JobTests.Field(player, "trail");
			Assert.Equal(20, trail.Count);
			Assert.Equal(new Vector3(22, 1, 20), trail[0]);
			Assert.Equal(new Vector3(60, 1, 20), JobTests.Head(player));
			Assert.False(level.isUsed(20, 20));
			Assert.True(level.isUsed(22, 20));
		}

		[Fact]
		public void RunningIntoATrailIsLostAtTheHead()
		{
			Level level = new Level(Levels.Empty);
			Player first = NewPlayer(level);
			first.Update();
			// A second snake on the same start runs into the first one's trail.
			Player second = NewPlayer(level);
			object lostAt = null;
			second.onLost += (p, location) => lostAt = location;
			second.Update();
			Assert.Equal(new Vector3(10, 1, 20), lostAt);
		}

		[Fact]
		public void FillLevelPutsTenObstaclesALevelOffTheStartsAndTheWayAhead()
		{
			foreach (Levels lev in Enum.GetValues(typeof(Levels)))
			{
				Level level = new Level(lev);
				// A level whose enum value is n holds 10 × n used cells, so Empty must be 0 and
				// hold none.
				Assert.Equal(10 * (int)lev, level.used.Cast<bool>().Count(u => u));
				for (int i = 0; i < 2; i++)
				{
					int dx = level.GetDir(i) == Direction.Right ? 1 : level.GetDir(i) == Direction.Left ? -1 : 0;
					// Checks the start cell and the five after it along the start direction; a
					// start facing Up or Down gives dx 0, so for it only the start cell is
					// checked.
					for (int k = 0; k <= 5; k++)
						Assert.False(level.used[level.GetStartPoint(i).X + k * dx, level.GetStartPoint(i).Y]);
				}
			}
		}

		[Fact]
		public void ResetClearsTheLastRound()
		{
			Level level = new Level(Levels.Level5);
			level.SetUsed(78, 58);
			level.Reset(Levels.Empty);
			Assert.DoesNotContain(true, level.used.Cast<bool>());
		}

		[Fact]
		public void CellsAreTwoUnitsWideAndPastTheBorderIsUsed()
		{
			Level level = new Level(Levels.Empty);
			// Coordinates are halved into cells: (5, 7) falls in used[2, 3], and (4, 6) names the
			// same cell, so clearing one clears the other.
			level.SetUsed(5, 7);
			Assert.True(level.used[2, 3]);
			Assert.True(level.isUsed(4, 6));
			level.SetUnused(4, 6);
			Assert.False(level.isUsed(5, 7));
			// Coordinates off the grid count as used, which makes the border block a snake; -2, 80
			// and 60 each lie just past an edge.
			Assert.True(level.isUsed(-2, 0));
			Assert.True(level.isUsed(80, 0));
			Assert.True(level.isUsed(0, 60));
			// Setting an off-grid coordinate changes no cell.
			level.SetUsed(80, 60);
			Assert.DoesNotContain(true, level.used.Cast<bool>());
		}

		[Fact]
		public void ProcessPollsTheKeyAndRaisesItsEvents()
		{
			EventKey key = new EventKey(Key.Return, input);
			int downs = 0, ups = 0;
			key.KeyDown += (s, e) => downs++;
			key.KeyUp += (s, e) => ups++;
			// The stub keyboard maps Enter to Key.Return.
			JobTests.Press(form, Keys.Enter);
			key.Process();
			// The second Process still sees the key held: Down stays true, but keyDown, which
			// marks the press itself, clears, and no second KeyDown event fires.
			key.Process();
			Assert.True(key.Down);
			Assert.False(key.keyDown);
			Assert.Equal(1, downs);
			JobTests.Release(form, Keys.Enter);
			key.Process();
			Assert.True(key.keyUp);
			Assert.False(key.Down);
			Assert.Equal(1, ups);
		}

		[Fact]
		public void ProcessOfAStateKeepsItsFlagsAndRaisesNoEvents()
		{
			EventKey key = new EventKey(Key.W, input);
			int events = 0;
			key.KeyDown += (s, e) => events++;
			key.KeyUp += (s, e) => events++;
			JobTests.Press(form, Keys.W);
			// Passing a state makes Process set flags only; after a press and a release, Down,
			// keyDown and keyUp are all expected true and wasDown false.
			key.Process(input.GetCurrentKeyboardState());
			JobTests.Release(form, Keys.W);
			key.Process(input.GetCurrentKeyboardState());
			Assert.True(key.Down && key.keyDown && key.keyUp);
			Assert.False(key.wasDown);
			Assert.Equal(0, events);
		}

		[Fact]
		public void ElapsedTimeIsTheTimeSinceTheLastCall()
		{
			// DXUtil's clock is static and shared by every test; this first call sets the
			// reference, so the next one reads about the 100 ms slept and the one after it only
			// the moment between the two calls.
			DXUtil.Timer(DirectXTimer.GetElapsedTime);
			Thread.Sleep(100);
			Assert.InRange(DXUtil.Timer(DirectXTimer.GetElapsedTime), 0.09f, 0.5f);
			Assert.InRange(DXUtil.Timer(DirectXTimer.GetElapsedTime), 0f, 0.05f);
		}
	}
}
