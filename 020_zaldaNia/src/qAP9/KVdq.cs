/*
 * Walks the tree with a visitor and, at each visited node that passes its checks, rebuilds two
 * edge orderings. The static a(context) builds an instance and runs a(), which calls
 * context.BjeZ() before handing a TreeNodeVisitor and the tree to cVkA.a. The visitor calls
 * a(node) and then b(node), in that order.
 */
using zaldaNia.Algorithms;
using zaldaNia.Collections;

namespace qAP9
{
	internal class KVdq
	{
		private class TreeNodeVisitor : IVNK
		{
			private readonly KVdq owner;

			/// <summary>
			/// Nodes with hl() true are left untouched, even by fjbI. The reorderings run only when
			/// hk() is false and context.c(node) is non-empty, because a(node) takes its first edge
			/// from that collection's HqOL.
			/// </summary>
			public virtual void ejoa(lV7L c)
			{
				nV7W treeNode = (nV7W)c;
				rAp6 node = treeNode.a();
				if (treeNode.hl())
				{
					return;
				}
				Phhn edges = owner.context.c(node);
				if (!treeNode.hk() && edges.Count != 0)
				{
					owner.a(node);
					owner.b(node);
				}
				owner.context.fjbI(node);
			}

			internal TreeNodeVisitor(KVdq owner)
			{
				this.owner = owner;
			}
		}

		private uVcl context;

		private Graph graph;

		private QV7c tree;

		public KVdq(uVcl context)
		{
			this.context = context;
			graph = this.context.e();
			tree = this.context.d();
		}

		public static void a(uVcl context)
		{
			new KVdq(context).a();
		}

		public virtual void a()
		{
			context.BjeZ();
			cVkA.a(new TreeNodeVisitor(this), tree);
		}

		/// <summary>
		/// Always appends first. It then follows context.GjMK until it is back at first, appending
		/// each edge whose Source is node. An edge whose Target is node is swapped for
		/// context.d(current) and checked again without advancing.
		/// </summary>
		public virtual void a(rAp6 node)
		{
			Phhn edges = context.c(node);
			Phhn ordered = new Phhn();
			Edge first = (Edge)edges.HqOL;
			Edge current = context.GjMK(first);
			ordered.bqOR(first);
			while (first != current)
			{
				if (current.Target == node)
				{
					current = context.d(current);
					continue;
				}
				if (current.Source == node)
				{
					ordered.bqOR(current);
				}
				current = context.GjMK(current);
			}
			context.b(node, ordered);
		}

		/// <summary>
		/// Appends context.sj2T of each edge (or context.d of it when it points into node) and
		/// removes it from adjacency. The edges adjacency still holds are then added after them by
		/// WqOY.
		/// </summary>
		public virtual void b(rAp6 node)
		{
			Phhn edges = context.c(node);
			Phhn adjacency = context.b(node);
			Phhn ordered = new Phhn();
			fqJR cursor = edges.thhs();
			while (cursor.vj5N())
			{
				Edge edge = (Edge)cursor.SjnK;
				Edge next = context.sj2T(edge);
				if (node == next.Target)
				{
					next = context.d(next);
				}
				ordered.bqOR(next);
				adjacency.Remove(next);
				cursor.fj57();
			}
			ordered.WqOY(adjacency);
			context.a(node, ordered);
		}
	}
}
