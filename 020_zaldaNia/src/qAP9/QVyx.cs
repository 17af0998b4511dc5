/*
 * Fits a graph's nodes into a fixed rectangle by first shrinking their positions toward a
 * reference point and then shifting them if the result still lies outside. Before the fit, nodes
 * whose ls() is 1.0 are collected and handed to a chOO built on the node set. The fit runs between
 * that handoff and the closing xY6i() call. Shrinking and shifting both rely on the box that b
 * computes from node coordinates.
 */
using zaldaNia.Algorithms.Geometry;

namespace qAP9
{
	/// <summary>
	/// Scales and moves the nodes so that they lie within the specified bounds.
	/// </summary>
	internal class QVyx : BVse
	{
		private DqDb bounds;

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		public QVyx(DqDb c) : base()
		{
			bounds = c;
		}

		public virtual void kjJh(fVsQ c, iVD8 d)
		{
			LqyC i = d.k5();
			chOO j = new chOO(i);
			Cqsf e = new Cqsf();
			gqJh g = i.Vjbm();
			while (g.vj5N())
			{
				rAp6 h = g.qjnJ;
				// Only nodes whose ls() equals exactly 1.0 are handed to j.
				if (d.b(h).ls() == 1.0)
				{
					e.Add(h);
				}
				g.fj57();
			}
			j.xjbP(e);
			a(c, d);
			j.xY6i();
		}

		internal virtual void a(fVsQ context, iVD8 graph)
		{
			LqyC nodes = graph.k5();
			// An empty graph returns here, before b can build a box from the unchanged MaxValue
			// and MinValue extremes.
			if (nodes.qAm8() == 0)
			{
				return;
			}
			gqJh m = nodes.Vjbm();
			while (m.vj5N())
			{
				iVD8.DV8p n = graph.b(m.qjnJ);
				// If any single node is wider or taller than the bounds, no node is moved at all.
				if (n.lo() > bounds.Aj2A)
				{
					return;
				}
				if (n.ln() > bounds.Vj2V)
				{
					return;
				}
				m.fj57();
			}
			DqDb current = b(context, graph);
			double halfWidth = bounds.Aj2A / 2.0;
			double halfHeight = bounds.Vj2V / 2.0;
			double scaleX = 1.0;
			double scaleY = 1.0;
			gqJh q = nodes.Vjbm();
			while (q.vj5N())
			{
				iVD8.DV8p r = graph.b(q.qjnJ);
				double dx = System.Math.Abs(current.djsi - r.lk());
				double dy = System.Math.Abs(current.pjsN - r.ll());
				double freeX = halfWidth - r.lo() / 2.0;
				double freeY = halfHeight - r.ln() / 2.0;
				// Example: bounds width 100 gives halfWidth 50, and a node of width 10 gives freeX
				// 45; at dx 90 the ratio is 0.5, so scaleX becomes 0.5.
				scaleX = System.Math.Min(scaleX, freeX / dx);
				scaleY = System.Math.Min(scaleY, freeY / dy);
				q.fj57();
			}
			// Both factors start at 1.0, so positions are only ever pulled closer together, never
			// spread.
			if (scaleX < 1.0 || scaleY < 1.0)
			{
				this.a(context, graph, current.djsi, current.pjsN, scaleX, scaleY);
			}
			// The box is recomputed because scaling changed the coordinates the shift is based on.
			current = b(context, graph);
			double offsetX = bounds.djsi - current.djsi;
			double offsetY = bounds.pjsN - current.pjsN;
			if (!Contains(bounds, current))
			{
				gqJh s = nodes.Vjbm();
				while (s.vj5N())
				{
					iVD8.DV8p t = graph.b(s.qjnJ);
					t.a(t.lk() + offsetX);
					t.b(t.ll() + offsetY);
					s.fj57();
				}
			}
		}

		private static bool Contains(DqDb outer, DqDb inner)
		{
			// A box with zero width or height is tested by its two corner points instead of as a
			// rectangle.
			if (inner.Vj2V == 0.0 || inner.Aj2A == 0.0)
			{
				return outer.SjbO(inner.X, inner.Y) && outer.SjbO(inner.X + inner.Aj2A, inner.Y + inner.Vj2V);
			}
			return outer.SjbO(inner);
		}

		internal virtual DqDb b(fVsQ context, iVD8 graph)
		{
			double c = double.MaxValue;
			double d = double.MaxValue;
			double e = double.MinValue;
			double f = double.MinValue;
			gqJh g = graph.k5().Vjbm();
			while (g.vj5N())
			{
				iVD8.DV8p h = graph.b(g.qjnJ);
				c = System.Math.Min(c, h.lk());
				d = System.Math.Min(d, h.ll());
				e = System.Math.Max(e, h.lk());
				f = System.Math.Max(f, h.ll());
				g.fj57();
			}
			return new DqDb(c, d, e - c, f - d);
		}

		internal virtual void a(fVsQ context, iVD8 graph, double centerX, double centerY, double scaleX, double scaleY)
		{
			LqyC h = graph.k5();
			yqDp c = new yqDp();
			fl0g d = new fl0g();
			// The transform moves to the reference point, scales, and moves back, so that point
			// stays fixed.
			c.c(centerX, centerY);
			c.d(scaleX, scaleY);
			c.c(-centerX, -centerY);
			gqJh e = h.Vjbm();
			while (e.vj5N())
			{
				rAp6 f = e.qjnJ;
				iVD8.DV8p g = graph.b(f);
				d.Hje1(g.lk(), g.ll());
				c.a(d, d);
				g.a(d.X);
				g.b(d.Y);
				e.fj57();
			}
		}
	}
}
