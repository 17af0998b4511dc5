/*
 * Derives UTC time from the UtcNow captured at startup plus the stopwatch's elapsed time, and
 * gives elapsed seconds at millisecond resolution.
 */
namespace zxGs {
	using System;
	using System.Diagnostics;
	
	internal class Clock {
		static readonly DateTime startTime = System.DateTime.UtcNow;
		static readonly Stopwatch stopwatch = Stopwatch.StartNew();

		public static DateTime Now {
			get { return startTime + stopwatch.Elapsed; }
		}

		public static double HighPrecisionTimeInSeconds {
			get { return stopwatch.ElapsedMilliseconds / 1000.0; }
		}
	}
}
