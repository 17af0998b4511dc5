/*
 * Keeps an ordered edge sequence, treated as a cycle where a successor is needed, and edits it in
 * place. Each edit first walks the nodes from kqOD with QqO6 to find a position. Edges are then
 * inserted at a node whose edge starts at a given node, a found edge is swapped for two edges or a
 * list of edges, or a reference edge's successor is replaced. The replacing methods return without
 * change when their reference edge is absent.
 */
using System.Text;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class VVY4
	{
		private Phhn edges;

		internal VVY4()
		{
			edges = new Phhn();
		}

		public virtual int a()
		{
			return edges.Count;
		}

		public virtual bool a(rAp6 node)
		{
			fqJR d;
			// Linear scan that returns true at the first edge whose source is node.
			for (d = b(); d.vj5N(); d.fj57())
			{
				if (d.SjnK.Source == node)
				{
					return true;
				}
			}
			return false;
		}

		public virtual fqJR b()
		{
			return edges.thhs();
		}

		public virtual iVYf c()
		{
			return new YVYD(edges.thhs());
		}

		internal virtual void a(Edge edge)
		{
			edges.XqOG(edge);
		}

		public virtual void a(Edge first, Edge second)
		{
			rAp6 d = first.Source;
			HhGx e = null;
			e = edges.kqOD;
			// If no edge starts at first's source, e stays null and both edges are still passed to
			// qqO3 with a null node.
			while (e != null)
			{
				if (((Edge)e.AhGX).Source.Equals(d))
				{
					break;
				}
				e = edges.QqO6(e);
			}
			edges.qqO3(first, e);
			edges.qqO3(second, e);
		}

		public virtual void a(Edge replaced, Edge first, Edge second)
		{
			HhGx d = null;
			d = edges.kqOD;
			while (d != null)
			{
				if (d.AhGX.Equals(replaced))
				{
					break;
				}
				d = edges.QqO6(d);
			}
			if (d == null)
			{
				return;
			}
			edges.qqO3(first, d);
			edges.qqO3(second, d);
			// Removal comes after the inserts because qqO3 needs d as its position.
			edges.WqOM(d);
		}

		internal virtual void a(Edge replaced, Phhn replacements)
		{
			HhGx d = null;
			d = edges.kqOD;
			while (d != null)
			{
				if (d.AhGX.Equals(replaced))
				{
					break;
				}
				d = edges.QqO6(d);
			}
			if (d == null)
			{
				return;
			}
			for (fqJR e = replacements.thhs(); e.vj5N(); e.fj57())
			{
				edges.qqO3(e.SjnK, d);
			}
			edges.WqOM(d);
		}

		internal virtual void b(Edge reference, Edge removed, Edge inserted)
		{
			HhGx d = null;
			d = edges.kqOD;
			while (d != null)
			{
				if (d.AhGX.Equals(reference))
				{
					break;
				}
				d = edges.QqO6(d);
			}
			if (d == null)
			{
				return;
			}
			HhGx e = edges.QqO6(d);
			// When reference is the last node, the successor wraps to the head, so the sequence
			// behaves as a cycle.
			if (e == null)
			{
				e = edges.kqOD;
			}
			// The successor is replaced only if it is exactly removed; otherwise nothing changes.
			if (edges.XqOe(e) == removed)
			{
				edges.WqOM(e);
				edges.oqO2(d, inserted);
			}
		}

		public override string ToString()
		{
			StringBuilder d = new StringBuilder("Edges: ");
			for (fqJR e = b(); e.vj5N(); e.fj57())
			{
				d.Append(e.SjnK.ToString()).Append(" ");
			}
			return d.ToString();
		}
	}
}
