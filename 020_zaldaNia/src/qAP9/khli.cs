/*
 * Tracks stop and cancel requests for a long-running graph computation. A request is either set by
 * a call or triggered by time elapsed since construction or since the last qjEW. Worker code polls
 * nYq9, which returns true on stop and throws AlgorithmCanceledException on cancel. A handler is
 * attached to a graph as a data provider under khlx. Static helpers create, fetch, copy, remove or
 * poll it, and shl7 falls back to a shared inactive instance.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;

namespace qAP9
{
	
	public class khli
	{
		/// <summary>
		/// volatile so a request made on another thread is seen by the polling thread without a
		/// lock.
		/// </summary>
		private volatile bool stopRequested;

		/// <summary>
		/// Zero means no limit. Only positive durations are treated as time limits.
		/// </summary>
		private TimeSpan stopDuration;

		private volatile bool cancelRequested;

		private TimeSpan cancelDuration;

		/// <summary>
		/// Started in the constructor and restarted by qjEW, so every time limit is measured from
		/// one of those two points.
		/// </summary>
		private readonly Stopwatch stopwatch;

		private volatile bool stopped;

		private readonly object syncLock = new object();

		[NotNull]
		public static readonly mhh5<khli> khlx = new mhh5<khli>(typeof(khli), "AbortHandler", "AbortHandlerDpKey");

		private static readonly khli Inactive = new InactiveHandler();

		public khli()
		{
			stopwatch = new Stopwatch();
			stopwatch.Start();
		}

		public virtual void XjJw()
		{
			if (!stopRequested)
			{
				stopRequested = true;
			}
		}

		[SpecialName]
		public virtual bool lY0g()
		{
			return stopRequested;
		}

		public virtual TimeSpan qY05()
		{
			return RemainingTime(stopDuration);
		}

		[SpecialName]
		public virtual TimeSpan IY0W()
		{
			return stopDuration;
		}

		[SpecialName]
		public virtual void iY0X(TimeSpan duration)
		{
			if (duration.Ticks < 0)
			{
				throw new ArgumentException("Duration should be non-negative: " + duration);
			}
			stopDuration = duration;
		}

		public virtual void CjNn()
		{
			lock (syncLock)
			{
				// A cancel also sets the stop flag, so code that checks only for stop still sees
				// it.
				if (!cancelRequested)
				{
					cancelRequested = true;
					stopRequested = true;
				}
			}
		}

		[SpecialName]
		public virtual bool SY0K()
		{
			return cancelRequested;
		}

		public virtual TimeSpan dY0C()
		{
			return RemainingTime(cancelDuration);
		}

		[SpecialName]
		public virtual TimeSpan mY0t()
		{
			return cancelDuration;
		}

		[SpecialName]
		public virtual void iY0L(TimeSpan duration)
		{
			if (duration.Ticks < 0)
			{
				throw new ArgumentException("Duration should be non-negative: " + duration);
			}
			cancelDuration = duration;
		}

		private TimeSpan RemainingTime(TimeSpan duration)
		{
			// A zero limit yields TimeSpan.Zero. With a positive limit the result turns negative
			// once time runs out: a 5 s limit after 7 s gives -2 s.
			if (!(duration.TotalMilliseconds > 0.0))
			{
				return TimeSpan.Zero;
			}
			return duration - stopwatch.Elapsed;
		}

		[SpecialName]
		public virtual bool cY0s()
		{
			return stopped;
		}

		public virtual bool nYq9()
		{
			bool stop;
			bool cancel;
			// Both flags are read together under the lock, so a CjNn in progress is never seen
			// half done.
			lock (syncLock)
			{
				stop = stopRequested;
				cancel = cancelRequested;
			}
			if (!stop)
			{
				double stopMillis = stopDuration.TotalMilliseconds;
				double cancelMillis = cancelDuration.TotalMilliseconds;
				// The clock is read only if some limit is set. With a stop limit of 1000 ms and a
				// cancel limit of 3000 ms, 1500 ms elapsed returns true, and 3500 ms throws.
				long elapsed = (stopMillis > 0.0 || cancelMillis > 0.0) ? stopwatch.ElapsedMilliseconds : 0;
				cancel = elapsed > cancelMillis && cancelMillis > 0.0;
				stop = cancel || (elapsed > stopMillis && stopMillis > 0.0);
			}
			if (stop)
			{
				// stopped stays true until qjEW. qjEW leaves both durations in place and only
				// restarts the clock.
				stopped = true;
				if (cancel)
				{
					throw new AlgorithmCanceledException();
				}
				return true;
			}
			return false;
		}

		public virtual void qjEW()
		{
			lock (syncLock)
			{
				stopwatch.Reset();
				stopwatch.Start();
				cancelRequested = false;
				stopRequested = false;
				stopped = false;
			}
		}

		[NotNull]
		public static khli xhlM([NotNull] zaldaNia.Algorithms.Graph graph)
		{
			khli handler = GetHandler(graph);
			if (handler == null)
			{
				handler = new khli();
				SetHandler(graph, handler);
				return handler;
			}
			return handler;
		}

		public static void OhlN([NotNull] zaldaNia.Algorithms.Graph graph)
		{
			if (Qhlc(graph))
			{
				graph.Ijbk(khlx);
			}
		}

		[NotNull]
		public static khli shl7([NotNull] zaldaNia.Algorithms.Graph graph)
		{
			// Callers get the shared Inactive object instead of null. Its nYq9 always returns
			// false and its mutators do nothing.
			return GetHandler(graph) ?? Inactive;
		}

		public static void Hhlk([NotNull] zaldaNia.Algorithms.Graph source, [NotNull] zaldaNia.Algorithms.Graph target)
		{
			khli handler = GetHandler(source);
			// The target is overwritten only when the source has a handler. Both graphs then share
			// one instance, so a request made on either is seen by both.
			if (handler != null && target != null)
			{
				SetHandler(target, handler);
			}
		}

		public static bool Qhlc([NotNull] zaldaNia.Algorithms.Graph graph)
		{
			return GetHandler(graph) != null;
		}

		public static bool thld([NotNull] zaldaNia.Algorithms.Graph graph)
		{
			// With no handler attached, this returns false without creating one.
			return GetHandler(graph)?.nYq9() ?? false;
		}

		private static khli GetHandler(zaldaNia.Algorithms.Graph graph)
		{
			IDataProvider provider = graph.ijb7(khlx);
			if (provider != null)
			{
				// The provider is queried with the graph itself as the key.
				return (khli)provider.Get(graph);
			}
			return null;
		}

		private static void SetHandler(zaldaNia.Algorithms.Graph graph, khli handler)
		{
			IDataProvider value = Jh3E.oh3x(handler);
			graph.ujeh(khlx, value);
		}

		private sealed class InactiveHandler : khli
		{
			public override bool nYq9()
			{
				return false;
			}

			public override void qjEW()
			{
			}

			public override void CjNn()
			{
			}

			public override void XjJw()
			{
			}

			[SpecialName]
			public override void iY0X(TimeSpan duration)
			{
			}

			[SpecialName]
			public override void iY0L(TimeSpan duration)
			{
			}
		}
	}
}
