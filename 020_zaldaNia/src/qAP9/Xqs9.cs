/*
 * Offers the same priority-queue operations as Lqs0, specialised to graph nodes. The heap element
 * of each queued rAp6 is kept in an array indexed by the node's mApJ() value, sized at the start
 * from the graph's yAmf(). Removal through a() or c(rAp6) nulls that slot, and a(rAp6) tests that
 * slot for membership.
 */
using System;

namespace qAP9
{
	using nqsO = qAP9.nqsj.nqsO;

	class Xqs9
	{
		/// <summary>
		/// used as priority queue
		/// </summary>
		private nqsj queue;

		/// <summary>
		/// maps Nodes to HeapElements of queue
		/// </summary>
		private nqsO[] handles;

		public Xqs9(zaldaNia.Algorithms.Graph g)
		{
			queue = new nqsj(g.yAmf());
			handles = new nqsO[g.yAmf()];
		}

		public virtual void a(rAp6 v, double p)
		{
			var f = queue.a(p, v);
			if (v.mApJ() >= handles.Length)
			{
				// The array grows to twice its length or to just past the index, whichever is
				// larger: a length of 10 and an index of 25 give 26 slots.
				var f2 = new nqsO[Math.Max(2 * handles.Length, v.mApJ() + 1)];
				Array.Copy(handles, 0, f2, 0, handles.Length);
				handles = f2;
			}

			handles[v.mApJ()] = f;
		}

		public virtual void b(rAp6 v, double p)
		{

			nqsO f = handles[v.mApJ()];
			queue.a(f, p);
		}

		public virtual void c(rAp6 v, double p)
		{
			nqsO f = handles[v.mApJ()];

			queue.b(f, p);
		}

		public virtual void d(rAp6 v, double p)
		{
			queue.c(handles[v.mApJ()], p);
		}

		public virtual rAp6 a()
		{
			nqsO f = queue.b();
			rAp6 node = (rAp6)f.sqsm;
			queue.a(f);
			handles[node.mApJ()] = null;
			return node;
		}

		public virtual rAp6 b()
		{
			return (rAp6)queue.b().sqsm;
		}

		public virtual double c()
		{
			return queue.b().fqs1;
		}

		public virtual bool a(rAp6 v)
		{
			// The bounds check lets nodes whose index lies beyond the array report false instead
			// of throwing.
			return v.mApJ() < handles.Length && handles[v.mApJ()] != null;
		}

		public virtual bool d()
		{
			return queue.c();
		}

		public virtual int e()
		{
			return queue.d();
		}

		public virtual double b(rAp6 v)
		{
			return handles[v.mApJ()].fqs1;
		}

		public virtual void c(rAp6 v)
		{
			queue.a(handles[v.mApJ()]);
			handles[v.mApJ()] = null;
		}

		public virtual void f()
		{
			Array.Clear(handles, 0, handles.Length);
			queue.a();
		}

		public virtual void Vjew()
		{
		}
	}
}
