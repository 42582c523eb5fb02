using System.Diagnostics;

namespace Snake3D
{
	/// <summary>
	/// The timer that Game reads for its frame time and the intro's clock, in seconds.
	/// </summary>
	public static class DXUtil
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double baseTime;
		static double lastElapsedTime;
		static double stopTime;
		static bool stopped;

		/// <summary>
		/// Performs one of the timer operations. While the timer is stopped its time stands still,
		/// but for Advance, so the application time leaves out the time it was stopped.
		/// </summary>
		public static float Timer(DirectXTimer command)
		{
			double time = stopped ? stopTime : clock.Elapsed.TotalSeconds;

			switch (command)
			{
				case DirectXTimer.Reset:
					baseTime = time;
					lastElapsedTime = time;
					break;
				case DirectXTimer.Start:
					if (stopped)
					{
						baseTime += clock.Elapsed.TotalSeconds - stopTime;
						lastElapsedTime += clock.Elapsed.TotalSeconds - stopTime;
					}
					stopped = false;
					break;
				case DirectXTimer.Stop:
					stopTime = time;
					stopped = true;
					break;
				case DirectXTimer.Advance:
					stopTime += 0.1;
					break;
				case DirectXTimer.GetAbsoluteTime:
					return (float)clock.Elapsed.TotalSeconds;
				case DirectXTimer.GetApplicationTime:
					return (float)(time - baseTime);
				case DirectXTimer.GetElapsedTime:
					double elapsed = time - lastElapsedTime;
					lastElapsedTime = time;
					return (float)elapsed;
			}
			return 0;
		}
	}
}
