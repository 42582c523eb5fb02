// Stand-in for Managed DirectX 9's DirectInput (Microsoft.DirectX.DirectInput), which is
// Windows-only; not a device driver. It holds only the members that Snake3D calls: the keyboard
// is read from the KeyDown and KeyUp events of the window that it is bound to.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
	public enum Key { Escape, Return, W, S, A, D, UpArrow, DownArrow, LeftArrow, RightArrow, Up = UpArrow, Down = DownArrow, Left = LeftArrow, Right = RightArrow }
	[Flags] public enum CooperativeLevelFlags { NonExclusive = 1, Background = 2 }

	public static class SystemGuid
	{
		public static readonly Guid Keyboard = Guid.NewGuid();
	}

	public class KeyboardState
	{
		readonly HashSet<Key> held;

		internal KeyboardState(IEnumerable<Key> keys)
		{
			held = new HashSet<Key>(keys);
		}

		public bool this[Key key]
		{
			get { return held.Contains(key); }
		}
	}

	public class Device : IDisposable
	{
		Control window;
		bool acquired;
		readonly HashSet<Key> held = new HashSet<Key>();

		public Device(Guid deviceGuid) { }

		public void SetCooperativeLevel(Control parent, CooperativeLevelFlags flags)
		{
			window = parent;
			window.KeyDown += KeyDown;
			window.KeyUp += KeyUp;
		}

		void KeyDown(object sender, KeyEventArgs e)
		{
			Key key;
			if (Named(e.KeyCode, out key)) held.Add(key);
		}

		void KeyUp(object sender, KeyEventArgs e)
		{
			Key key;
			if (Named(e.KeyCode, out key)) held.Remove(key);
		}

		// A Windows key counts as the DirectInput key of the same name (Up as UpArrow, and so on).
		static bool Named(Keys code, out Key key)
		{
			return Enum.TryParse(code == Keys.Enter ? "Return" : code.ToString(), out key);
		}

		public void Acquire()
		{
			acquired = true;
		}

		public void Unacquire()
		{
			acquired = false;
		}

		/// <summary>
		/// A snapshot of the keys held; like the real device, one that is not acquired can't be read.
		/// </summary>
		public KeyboardState GetCurrentKeyboardState()
		{
			if (!acquired) throw new InvalidOperationException("The keyboard is not acquired.");
			return new KeyboardState(held);
		}

		public void Dispose()
		{
			window.KeyDown -= KeyDown;
			window.KeyUp -= KeyUp;
			acquired = false;
		}
	}
}
