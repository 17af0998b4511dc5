/*
 * Extends SVDe with pause and resume, abort, a CPU throttle and time-sliced stepping. stateLock
 * guards the stopping, aborted and running flags, and pauseLock guards paused; waits on each are
 * woken with PulseAll. In threaded mode IjJB blocks a paused thread until e() is called, while in
 * incremental mode it returns once the slice deadline passes, so IncrementalRun.PjJK can give
 * control back. LjJv counts work time for throttling, or iterations for the slice check.
 */
using System;
using System.Threading;

namespace qAP9
{
	internal class tVI9 : SVDe
	{
		private bool stopping;
		private long workTime;
		private long sleepTime;
		private long workStart;
		private bool paused;
		private bool working;
		private readonly object pauseLock;
		private long lastActivity;
		private yVsm controller;
		private bool layoutFinished;
		private bool layoutRunning;
		private bool aborted;
		private readonly object stateLock;
		private long sliceStart;
		private long sliceDuration;
		private int iterationsSinceCheck;
		private long lastCheck;

		public tVI9() : this(true)
		{
		}

		private double workingRatio = 0.9;
		
		private bool threaded = true;
		private long checkInterval = 1L;

		public tVI9(bool option) : base(option)
		{
			pauseLock = new object();
			controller = new cVav();
			stateLock = new object();
			kVaY timer = new kVaY();
			((SVDe)this).a((XVak)timer);
		}

		/// <summary>
		/// An aborted layouter never restarts; otherwise the stop flag and throttle counters are
		/// cleared for the new run.
		/// </summary>
		public override void Yji9(LqyC graph)
		{
			lastActivity = gqw7.d();
			lock (stateLock)
			{
				if (aborted)
				{
					return;
				}
			}

			a(false);
			workTime = 0L;
			sleepTime = 0L;
			base.Yji9(graph);
		}

		/// <summary>
		/// The finally block marks the run finished and wakes waiters in i(), even when the layout
		/// throws or was aborted.
		/// </summary>
		public override void ApplyLayout(LqyC graph)
		{
			lastActivity = gqw7.d();
			lock (stateLock)
			{
				if (aborted)
				{
					layoutRunning = false;
					layoutFinished = true;
					Monitor.PulseAll(stateLock);
					return;
				}

				layoutRunning = true;
				layoutFinished = false;
			}

			try
			{
				base.ApplyLayout(graph);
			}
			finally
			{
				lock (stateLock)
				{
					layoutRunning = false;
					layoutFinished = true;
					Monitor.PulseAll(stateLock);
				}
			}
		}

		private void ThrottleIfNeeded()
		{
			// Sleeps 50 ms while sleep time is below (1 - ratio)/ratio of work time. Example with
			// ratio 0.9: 1000 ms of work times 0.1 is 100, which is more than 50 ms of sleep times
			// 0.9 (45), so it sleeps again.
			if (workTime * (1.0 - workingRatio) > sleepTime * workingRatio)
			{
				long start = gqw7.d();
				try
				{
					gqw7.a(50L);
				}
				catch (Exception)
				{
					khli.thld(ai().k5());
				}
				finally
				{
					sleepTime += gqw7.d() - start;
				}
			}
		}

		/// <summary>
		/// Returns true when stopping, when a non-threaded slice is over, or when a non-threaded
		/// run pauses, and false otherwise. Pending controller work always comes before a pause. A
		/// threaded pause waits here until e(), then checks stopping again and restarts the work
		/// timer.
		/// </summary>
		protected override bool IjJB()
		{
			if (k())
			{
				return true;
			}

			if (controller.VjXZ())
			{
				return false;
			}

			if (controller.KjXy())
			{
				return false;
			}

			if (!o() && IsSliceOver())
			{
				return true;
			}

			if (!al().OjJm(v()))
			{
				return false;
			}

			if (!o())
			{
				paused = true;
				return true;
			}

			lock (pauseLock)
			{
				paused = true;
				while (paused)
				{
					try
					{
						Monitor.Wait(pauseLock);
					}
					catch (Exception)
					{
						khli.thld(ai().k5());
					}
				}
			}

			if (k())
			{
				return true;
			}

			BeginWork();
			return false;
		}

		/// <summary>
		/// A paused layouter counts as out of time, and the clock is read only once every
		/// checkInterval iterations.
		/// </summary>
		private bool IsSliceOver()
		{
			if (l())
			{
				return true;
			}

			if (iterationsSinceCheck < checkInterval)
			{
				return false;
			}

			long deadline = sliceDuration + sliceStart;
			long now = gqw7.d();
			UpdateCheckInterval(now, deadline);
			iterationsSinceCheck = 0;
			lastCheck = now;
			return now >= deadline;
		}

		private void UpdateCheckInterval(long now, long deadline)
		{
			if (l())
			{
				return;
			}

			// Example: 5 iterations in 10 ms is 2 ms each; with 40 ms left, the next clock check
			// comes after about 20 iterations. If the clock did not move, the interval doubles.
			double timePerIteration = (double) (now - lastCheck) / (double) iterationsSinceCheck;
			long remaining = deadline - now;
			if (timePerIteration > 0.0)
			{
				if (remaining <= 0L)
				{
					checkInterval = 0L;
				}
				else
				{
					checkInterval = gqw7.a(remaining / timePerIteration);
				}
			}
			else
			{
				checkInterval *= 2L;
			}
		}

		protected override void sjJ6(int step)
		{
			base.sjJ6(step);
			if (controller.VjXZ())
			{
				// Queued controller work runs after each base step, and y() follows the first kind
				// of work.
				controller.OjXr(TVDJ);
				y();
			}

			if (controller.KjXy())
			{
				controller.jjXS(TVDJ);
			}
		}

		/// <summary>
		/// Resumes a paused loop and records the activity time that m() and n() report.
		/// </summary>
		public virtual void e()
		{
			lock (pauseLock)
			{
				if (paused)
				{
					paused = false;
					Monitor.PulseAll(pauseLock);
				}
			}

			lastActivity = gqw7.d();
		}

		protected override void LjJv()
		{
			if (o())
			{
				EndWork();
				base.LjJv();
				ThrottleIfNeeded();
			}
			else
			{
				iterationsSinceCheck++;
			}
		}

		private void EndWork()
		{
			workTime += gqw7.d() - workStart;
			working = false;
		}

		private void BeginWork()
		{
			workStart = gqw7.d();
			working = true;
		}

		public virtual yVsm f()
		{
			return controller;
		}

		public virtual void a(yVsm value)
		{
			controller = value;
		}

		public virtual void a(UVXA task)
		{
			controller.CjXC(task);
		}

		public virtual bool g()
		{
			return working;
		}

		/// <summary>
		/// Sets both flags so Yji9 refuses to restart, then resumes a paused loop so it can see the
		/// stop request.
		/// </summary>
		public virtual void h()
		{
			lock (stateLock)
			{
				aborted = true;
				stopping = true;
			}

			if (l())
			{
				e();
			}
		}

		/// <summary>
		/// Blocks until a running ApplyLayout reaches its finally block; it returns at once if no
		/// layout is running.
		/// </summary>
		public virtual void i()
		{
			h();
			lock (stateLock)
			{
				while (layoutRunning && !layoutFinished)
				{
					try
					{
						Monitor.Wait(stateLock);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		public virtual double j()
		{
			return workingRatio;
		}

		public virtual void a(double value)
		{
			workingRatio = value;
		}

		internal virtual void a(bool value)
		{
			lock (stateLock)
			{
				stopping = value;
			}
		}

		public virtual bool k()
		{
			lock (stateLock)
			{
				return stopping;
			}
		}

		public virtual bool l()
		{
			lock (pauseLock)
			{
				return paused;
			}
		}

		public virtual long m()
		{
			return lastActivity;
		}

		internal virtual long n()
		{
			return gqw7.d() - lastActivity;
		}

		public virtual bool o()
		{
			return threaded;
		}

		public virtual void b(bool value)
		{
			threaded = value;
		}

		/// <summary>
		/// Null while the base class has no graph from aj().
		/// </summary>
		public virtual XV8d a(object key)
		{
			iVD8 graph = aj();
			if (graph == null)
			{
				return null;
			}

			return f().LjXQ(graph, key);
		}

		/// <summary>
		/// Falls back to the graph's own stored position, and to null if that lookup throws.
		/// </summary>
		public virtual fhpl a(rAp6 node)
		{
			XV8d item = a((object) node);
			if (item != null)
			{
				iVIq position = item.lj();
				return new fhpl(position.l5(), position.l6());
			}

			try
			{
				return ((LqyC)node.Graph).JjK9(node);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public virtual DVIC.AVII a(LqyC graph)
		{
			IncrementalRun run = new IncrementalRun(this, graph);
			run.Init();
			return run;
		}

		private class IncrementalRun : DVIC.AVII
		{
			private readonly LqyC graph;
			private int stage;
			private readonly tVI9 owner;

			public IncrementalRun(tVI9 owner, LqyC graph)
			{
				this.owner = owner;
				this.graph = graph;
			}

			/// <summary>
			/// Switches threaded mode off so slices end through IsSliceOver rather than by
			/// blocking.
			/// </summary>
			public virtual void Init()
			{
				owner.b(false);
				owner.c(false);
				owner.b(graph);
				stage = 0;
			}

			/// <summary>
			/// Resets the slice clock and check interval, then resumes from the saved stage and
			/// stores the stage to continue from next time.
			/// </summary>
			public virtual void PjJK(long duration)
			{
				owner.sliceDuration = duration;
				owner.sliceStart = gqw7.d();
				owner.lastCheck = owner.sliceStart;
				owner.checkInterval = 1L;
				owner.iterationsSinceCheck = 0;
				stage = ((SVDe)owner).a(stage);
			}

			/// <summary>
			/// Aborts the layouter before c(graph) is called, so later steps stop at once.
			/// </summary>
			public virtual void ajJC()
			{
				owner.h();
				owner.c(graph);
			}
		}
	}
}
