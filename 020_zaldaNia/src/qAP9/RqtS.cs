/*
 * Holds a set of sbyte, int and bool settings plus a time limit, all bound to one Graph, and
 * reports how much time remains. The constructor records a start time from gqw7.d() and the khli
 * obtained for the graph. c() turns these into the remaining budget.
 */
using System;

namespace qAP9
{
	using Graph = zaldaNia.Algorithms.Graph;

	internal class RqtS
	{
		private sbyte kind;
		private int minimumDegree;
		private int maximumDegree;
		private sbyte secondaryKind;
		private bool restricted;
		private bool option;
		/// <summary>
		/// long.MaxValue means no limit. In that case c() returns long.MaxValue without reading the
		/// clock.
		/// </summary>
		private long timeLimit = long.MaxValue;
		private long startTime;
		private Graph graph;
		private khli abortHandler;
		public RqtS(Graph g)
		{
			this.startTime = gqw7.d();
			this.abortHandler = khli.shl7(g);
			this.graph = g;
		}

		internal virtual Graph a()
		{
			return graph;
		}

		/// <summary>
		/// True while any budget remains. False once the khli reports abort or the limit has
		/// passed.
		/// </summary>
		internal virtual bool b()
		{
			return c() > 0;
		}

		/// <summary>
		/// Returns 0 once abortHandler.nYq9() is true. Otherwise returns timeLimit minus elapsed
		/// time, floored at 0: a limit of 500 gives 380 after 120 elapsed and 0 after 620.
		/// </summary>
		internal virtual long c()
		{
			if (abortHandler != null)
			{
				if (abortHandler.nYq9())
				{
					return 0;
				}
			}
			if (timeLimit == long.MaxValue)
			{
				return long.MaxValue;
			}
			return Math.Max(0, timeLimit - (gqw7.d() - startTime));
		}

		internal virtual sbyte d()
		{
			return kind;
		}

		internal virtual void a(sbyte value)
		{
			kind = value;
		}

		internal virtual bool e()
		{
			return option;
		}

		internal virtual void a(bool value)
		{
			option = value;
		}

		internal virtual int f()
		{
			return minimumDegree;
		}

		internal virtual void a(int value)
		{
			minimumDegree = value;
		}

		internal virtual int Vjew()
		{
			return maximumDegree;
		}

		internal virtual void b(int value)
		{
			maximumDegree = value;
		}

		internal virtual sbyte BjeZ()
		{
			return secondaryKind;
		}

		internal virtual void b(sbyte value)
		{
			secondaryKind = value;
		}

		internal virtual bool i()
		{
			return restricted;
		}

		internal virtual void b(bool value)
		{
			restricted = value;
		}

		internal virtual long sj2T()
		{
			return timeLimit;
		}

		internal virtual void a(long value)
		{
			timeLimit = value;
		}

		internal virtual RqtS Kj26()
		{
			// startTime is copied over the fresh one set by the constructor, so the copy keeps the
			// original deadline and shares the same khli.
			return new RqtS(graph) {startTime = this.startTime, timeLimit = this.timeLimit, abortHandler = this.abortHandler, kind = this.kind, minimumDegree = this.minimumDegree, maximumDegree = this.maximumDegree, secondaryKind = this.secondaryKind, restricted = this.restricted, option = this.option};
		}
	}
}
