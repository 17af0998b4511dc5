/*
 * Runs a force-directed layout through an internal tVI9 layouter that carries a timer and
 * compactness settings, and forwards validated configuration to it. A layout can run synchronously
 * through ApplyLayout, on a background thread through PjJK, or in time slices through the handle
 * that ijJn returns. Prepare and Finish bracket every run: Prepare records the graph, clears the
 * cached position writers, installs a controller chosen by graph type and applies the output
 * restriction; Finish lets the restriction finish and forgets the graph. While a graph is current,
 * TjJs and ujJa copy computed positions back onto it, and per-node or per-edge setters go through
 * the controller from f().
 */
using System;
using System.Threading;
using Edge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
	public class DVIC : jAYF
	{
		private readonly tVI9 layouter;
		private RVaP timer;
		private double compactness;
		private cVa9 compactnessSettings;
		private alWa outputRestriction;
		private LqyC currentGraph;
		private gVIf.eVIS positionWriter;
		private gVIf.SVIy movementWriter;

		public DVIC()
		{
			outputRestriction = alWa.None;
			// The layouter starts with its option off; the timer is attached first, and RjJL(0.4)
			// fills the settings before they are handed over, so the layouter never sees empty
			// compactness values.
			layouter = new tVI9(false);
			timer = new RVaP();
			((SVDe)layouter).a((XVak)timer);
			compactnessSettings = new cVa9();
			RjJL(0.4);
			((SVDe)layouter).a((TVsA)compactnessSettings);
			qjMh();
		}

		public virtual void qjMh()
		{
			layouter.qjMh();
		}

		public virtual double njJt()
		{
			return compactness;
		}

		/// <summary>
		/// Both bounds are inclusive. For 0.45 the settings get e(0.05), l4(1) and l2(2); for 0.7,
		/// e(0.05) is set only when l() is still 0; below 0.4 only g(d) is stored.
		/// </summary>
		public virtual void RjJL(double d)
		{
			if (d < 0.0)
			{
				throw new ArgumentException("Compactness must lie within [0,1]");
			}

			if (d > 1.0)
			{
				throw new ArgumentException("Compactness must lie within [0,1]");
			}

			compactness = d;
			compactnessSettings.g(d);
			if (d >= 0.4)
			{
				if (d < 0.5)
				{
					compactnessSettings.e(0.05);
					compactnessSettings.l4(1);
					compactnessSettings.l2(2);
				}
				else if (compactnessSettings.l() == 0.0)
				{
					compactnessSettings.e(0.05);
				}
			}
		}

		public virtual void ApplyLayout([NotNull] LqyC graph)
		{
			Prepare(graph);
			layouter.ApplyLayout(graph);
			Finish(graph);
		}

		/// <summary>
		/// Each run gets a new controller: OVaG bound to the layouter for rqyb graphs, cVav
		/// otherwise. It is installed before the restriction hooks run, and the writers are nulled
		/// so TjJs and ujJa rebuild them for the new graph.
		/// </summary>
		private void Prepare(LqyC graph)
		{
			currentGraph = graph;
			positionWriter = null;
			movementWriter = null;
			if (graph is rqyb)
			{
				layouter.a((yVsm)new OVaG(layouter));
			}
			else
			{
				layouter.a((yVsm)new cVav());
			}

			outputRestriction.qYjL(layouter);
			outputRestriction.Tji1(layouter, graph);
		}

		private void Finish(LqyC graph)
		{
			outputRestriction.ojim(layouter, graph);
			currentGraph = null;
		}

		/// <summary>
		/// Wraps a caller's handler so the controller can run it later; the handler gets a null
		/// sender.
		/// </summary>
		private sealed class EventTask : UVXA
		{
			private readonly EventHandler handler;
			private readonly EventArgs args;

			public EventTask(EventHandler handler, EventArgs args)
			{
				this.handler = handler;
				this.args = args;
			}

			public void TjWg()
			{
				handler.Invoke(null, args);
			}
		}

		private sealed class LayoutRunner
		{
			public DVIC owner;
			public LqyC graph;

			public LayoutRunner()
			{
			}

			internal void Run()
			{
				owner.ApplyLayout(graph);
			}
		}

		[NotNull]
		public virtual Thread PjJK([NotNull] LqyC graph)
		{
			LayoutRunner runner = new LayoutRunner();
			runner.owner = this;
			runner.graph = graph;
			// Threaded mode is switched on before the thread starts, so pauses inside the layouter
			// block and wait for a resume instead of returning. A background thread does not keep
			// the process alive.
			layouter.b(true);
			Thread thread = new Thread(new ThreadStart(runner.Run));

			thread.IsBackground = true;
			thread.Start();
			return thread;
		}

		[NotNull]
		public virtual DVIC.AVII ijJn([NotNull] LqyC graph)
		{
			// Lets the restriction of any earlier run finish before the new graph is prepared. The
			// returned handle turns threaded mode off, so each step ends when its time slice runs
			// out.
			Finish(currentGraph);
			Prepare(graph);
			return layouter.a(graph);
		}

		public virtual void TjJs()
		{
			// Does nothing while ah() is false or no graph is current; the writer is built lazily
			// once per run.
			if (!layouter.ah() || currentGraph == null)
			{
				return;
			}

			if (positionWriter == null)
			{
				positionWriter = new gVIf.eVIS(layouter, currentGraph);
			}

			positionWriter.a();
		}

		/// <summary>
		/// Moves nodes toward their computed positions by at most d each and returns the largest
		/// step taken, or 0 when there is nothing to do.
		/// </summary>
		public virtual double ujJa(double d, double e)
		{
			if (!layouter.ah() || currentGraph == null)
			{
				return 0.0;
			}

			if (movementWriter == null)
			{
				movementWriter = new gVIf.SVIy(layouter, currentGraph);
			}

			return movementWriter.a(d, e);
		}

		public virtual void bjJD()
		{
			layouter.e();
		}

		public virtual long RjJI()
		{
			return layouter.m();
		}

		public virtual void VjJf([NotNull] EventHandler handler, [NotNull] EventArgs args)
		{
			layouter.f().CjXC(new EventTask(handler, args));
		}

		public virtual void XjJw()
		{
			layouter.h();
		}

		public virtual bool wjJy()
		{
			return layouter.k();
		}

		public virtual bool KjJ4()
		{
			return layouter.l();
		}

		public virtual bool ojJz()
		{
			return layouter.ah();
		}

		public virtual double ejKA()
		{
			return layouter.j();
		}

		public virtual void YjKV(double d)
		{
			if (d <= 0.0)
			{
				throw new ArgumentException("Working ratio may not be greater than 1.");
			}

			if (d > 1.0)
			{
				throw new ArgumentException("Working ratio may not be greater than 1.");
			}

			layouter.a(d);
		}

		public virtual double VjKl()
		{
			return layouter.aa();
		}

		public virtual void IjKh(double d)
		{
			if (d < 0.0)
			{
				throw new ArgumentException("Negative preferred edge length: " + d.ToString());
			}

			layouter.b(d);
		}

		public virtual double ejKG()
		{
			return layouter.ab();
		}

		public virtual void qjKP(double d)
		{
			if (d < 0.0)
			{
				throw new ArgumentException("Negative preferred node distance: " + d.ToString());
			}

			layouter.c(d);
		}

		public virtual void RjKj([NotNull] Edge edge, double d)
		{
			layouter.f().xjXt(edge, d);
		}

		public virtual void VjKY([NotNull] rAp6 node, double d)
		{
			if (d < 0.0)
			{
				throw new ArgumentException("Inertia must lie within the interval [0,1].");
			}

			if (d > 1.0)
			{
				throw new ArgumentException("Inertia must lie within the interval [0,1].");
			}

			layouter.f().ejXn(node, d);
		}

		public virtual void djKu([NotNull] rAp6 node, double d, double e)
		{
			layouter.f().ojXw(node, d, e);
		}

		public virtual void djK3([NotNull] rAp6 node, double d)
		{
			layouter.f().fjX8(node, d);
		}

		public virtual void wjKO([NotNull] rAp6 node, double d)
		{
			if (d < 0.0)
			{
				throw new ArgumentException("Stress value must lie within the interval [0,1].");
			}

			if (d > 1.0)
			{
				throw new ArgumentException("Stress value must lie within the interval [0,1].");
			}

			layouter.f().gjXL(node, d);
		}

		/// <summary>
		/// Nodes that have no layout item report 0.
		/// </summary>
		public virtual double JjK1([NotNull] rAp6 node)
		{
			XV8d item = layouter.a((object) node);
			if (item == null)
			{
				return 0.0;
			}

			return item.lp();
		}

		public virtual void QjKm([NotNull] rAp6 node, double d)
		{
			layouter.f().cjXs(node, d);
		}

		public virtual void bjKp([NotNull] rAp6 node, double d)
		{
			layouter.f().VjXa(node, d);
		}

		[CanBeNull]
		public virtual fhpl JjK9([NotNull] rAp6 node)
		{
			return layouter.a(node);
		}

		public virtual double ajKU([NotNull] rAp6 node)
		{
			return layouter.a(node).X;
		}

		public virtual double EjKF([NotNull] rAp6 node)
		{
			return layouter.a(node).Y;
		}

		public virtual long WjkU()
		{
			return timer.e();
		}

		public virtual void wjkF(long d)
		{
			if (d < 0L)
			{
				throw new ArgumentException("Maximum duration may not be negative.");
			}

			((kVaY)timer).a(d);
		}

		public virtual double CjK0()
		{
			return timer.a();
		}

		public virtual void kjK6(double d)
		{
			if (d < 0.0)
			{
				throw new ArgumentException("Ratio must lie within [0,1]");
			}

			if (d > 1.0)
			{
				throw new ArgumentException("Ratio must lie within [0,1]");
			}

			timer.b(d);
		}

		public virtual void WjKv()
		{
			WjKv(false);
		}

		/// <summary>
		/// Commits the computed layout back to the original graph, and only for rqyb graphs. With d
		/// true, the lock is taken before the task is queued; the task needs the same lock to
		/// pulse, so the pulse cannot fire before Wait starts. Every 100 ms the layouter is resumed
		/// again until the task finishes or ojJz turns false.
		/// </summary>
		public virtual void WjKv(bool d)
		{
			if (ojJz())
			{
				if (currentGraph == null)
				{
					return;
				}

				if (!(currentGraph is rqyb))
				{
					throw new InvalidOperationException("The given graph is not an instance of CopiedLayoutGraph");
				}

				CommitTask task = new CommitTask(this);
				if (d)
				{
					lock (task)
					{
						layouter.f().CjXC(task);
						do
						{
							layouter.e();
							Monitor.Wait(task, 100);
						}
						while (!task.done && ojJz());
					}
				}
				else
				{
					layouter.f().CjXC(task);
				}
			}
		}

		private sealed class CommitTask : UVXA
		{
			/// <summary>
			/// volatile so the waiting loop sees the update without holding the lock.
			/// </summary>
			internal volatile bool done;
			private readonly DVIC owner;

			public CommitTask(DVIC owner)
			{
				this.owner = owner;
			}

			public void TjWg()
			{
				try
				{
					((rqyb)owner.currentGraph).WjKv();
				}
				finally
				{
					// Runs in finally, so a waiter in WjKv is released even when the commit
					// throws.
					lock (this)
					{
						done = true;
						Monitor.PulseAll(this);
					}
				}
			}
		}

		[NotNull]
		public virtual alWa yjKB
		{
			get
			{
				return outputRestriction;
			}
			set
			{
				// Null is rejected; alWa.None is the default when no restriction is wanted.
				if (value == null)
				{
					throw new ArgumentException("Output restriction must not be null!");
				}

				outputRestriction = value;
			}
		}

		public virtual void kjK2()
		{
			layouter.i();
		}

		public interface AVII
		{
			void PjJK(long p0);
			void ajJC();
		}
	}
}
