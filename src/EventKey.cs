using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using System.Windows.Forms;

namespace Snake3D
{
	public class EventKey
	{
		public event EventHandler KeyUp;
		public event EventHandler KeyDown;

		public bool wasDown;
		public bool keyUp;
		public bool keyDown;
		public bool Down;

		private Microsoft.DirectX.DirectInput.Device device;
		public Key k;

		public EventKey(Key key, Microsoft.DirectX.DirectInput.Device d)
		{
			device = d;
			k = key;
		}

		/// <summary>
		/// Processes the state of the given key
		/// </summary>
		public void Process()
		{
			// Each call polls the keyboard afresh, so a transition is seen only by the call that
			// reads it.
			bool d = device.GetCurrentKeyboardState()[k];
			
			keyUp = false;
			keyDown = false;
			Down = d;
			if (!wasDown)
			{
				if (d)
				{
					keyDown = true;
					if(KeyDown != null)  KeyDown(this, EventArgs.Empty);
				}
			}
			if (wasDown && !d)
			{
				keyUp = true;
				// KeyUp fires only when an earlier call saw the key down. A key held before the
				// first call still produces KeyUp on release.
				if (KeyUp != null) KeyUp(this, EventArgs.Empty);
			}

			wasDown = d;
		}

		/// <summary>
		/// processes the given key state
		/// </summary>
		/// <param name="keyState">The keystate that will be processed</param>
		public void Process(KeyboardState state)
		{
			// Unlike Process(), this overload never clears Down, keyUp or keyDown. They stay true
			// until the caller resets them.
			bool d = state[k];

			// if the key is down, remember that
			if (d)
			{
				Down = true;
			}
			// if wasn't down before, and is down now, then we can prepare to send the event
			if (!wasDown)
			{
				if (d)
				{
					keyDown = true;
				}
			}
			// if we was down before, but not now, then the event can be send in the next frame, if we restart our answers
			if (wasDown && !d)
			{
				keyUp = true;
			}
			// now remember the state of our key
			wasDown = d;
		}
	}
}
