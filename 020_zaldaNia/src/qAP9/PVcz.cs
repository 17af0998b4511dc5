/*
 * Collects the edges for which a(edge) yields a path, with context.BjeZ() called before the pass
 * and context.i() after it. a(edge) returns null, changing nothing, when graph.SjbO(edge) is false
 * or when uV7n.d holds for the tree nodes of its endpoints. Otherwise it builds a Phhn of edges
 * from the source's tree node up to a meeting node and down to the target's. It then records each
 * edge with the context, notifies the listener if there is one, and passes edge and its reverse to
 * graph.xjbP.
 */
using zaldaNia.Algorithms;
using zaldaNia.Collections;

namespace qAP9
{
	internal class PVcz
	{
		private uVcl context;

		private Graph graph;

		private QV7c tree;

		public PVcz(uVcl context)
		{
			this.context = context;
			graph = this.context.e();
			tree = this.context.d();
		}

		public static Phhn a(uVcl context)
		{
			return new PVcz(context).a();
		}

		public virtual Phhn a()
		{
			Phhn result = new Phhn();
			context.BjeZ();
			// The loop runs over this array as returned, whatever a(edge) later does to the graph.
			Edge[] edges = graph.yAmn();
			for (int index = 0; index < edges.Length; index++)
			{
				if (this.a(edges[index]) != null)
				{
					result.Add(edges[index]);
				}
			}
			context.i();
			return result;
		}

		public virtual Phhn a(Edge edge)
		{
			if (!graph.SjbO(edge))
			{
				return null;
			}
			// From here on, the edge for which context.b holds is replaced by context.d(edge).
			if (context.b(edge))
			{
				edge = context.d(edge);
			}
			CVjx listener = context.b().d();
			Edge reverse = context.d(edge);
			Phhn path = null;
			nV7W sourceNode = tree.a(edge.Source);
			nV7W targetNode = tree.a(edge.Target);
			if (uV7n.d(sourceNode, targetNode))
			{
				return null;
			}
			qqOh pending = new qqOh();
			path = new Phhn();
			context.a(edge, path);
			// Lifts targetNode until its hi() is no greater than sourceNode's, queueing each node
			// passed. For example, with hi() 2 for the source and 4 for the target, the nodes at 4
			// and 3 are queued and targetNode ends at 2.
			while (targetNode.hi() > sourceNode.hi())
			{
				pending.zqOU(targetNode);
				targetNode = (nV7W)targetNode.hj();
			}
			Edge previous = null;
			Edge last = null;
			// Both sides now climb in step. Each up edge is appended to path and linked to the
			// previous one through context.c, while the target side's nodes are queued for the
			// descent.
			while (!uV7n.d(sourceNode, targetNode))
			{
				nV7W parentNode = (nV7W)sourceNode.hj();
				Edge upEdge = graph.fjbV(sourceNode.a(), parentNode.a());
				context.fjbI(upEdge);
				HhGx upCell = path.XqOG(upEdge);
				context.a(upEdge, upCell);
				context.b(upEdge, edge);
				if (previous != null)
				{
					context.c(previous, upEdge);
				}
				if (sourceNode.hi() == targetNode.hi())
				{
					pending.zqOU(targetNode);
					targetNode = (nV7W)targetNode.hj();
				}
				previous = upEdge;
				sourceNode = parentNode;
			}
			pending.zqOU(targetNode);
			while (!pending.kqOp())
			{
				nV7W nextNode = (nV7W)pending.WqO9();
				Edge downEdge = graph.fjbV(sourceNode.a(), nextNode.a());
				context.fjbI(downEdge);
				HhGx downCell = path.XqOG(downEdge);
				context.a(downEdge, downCell);
				context.b(downEdge, edge);
				// The first down edge gets null here, and the check below links the last up edge
				// to it instead.
				context.c(downEdge, last);
				if (previous != null && last == null)
				{
					context.c(previous, downEdge);
				}
				last = downEdge;
				previous = downEdge;
				sourceNode = nextNode;
			}
			context.c(edge.Source, edge, path.Vhha());
			context.c(edge.Target, reverse, context.d(path.RhhD()));
			if (listener != null)
			{
				listener.a(edge, path);
			}
			graph.xjbP(edge);
			graph.xjbP(reverse);
			return path;
		}
	}
}
