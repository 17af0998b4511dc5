/*
 * Recycles edge and node objects of one Graph through two last-in-first-out free arrays. The
 * release methods hand an element to the graph's kjbl or ejbq call and then push it onto its
 * array. The create methods pop the most recently released element and pass it back to the graph,
 * or have the graph build a fresh one when the array is empty.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class GraphElementPool
	{
		internal Edge[] freeEdges;
		internal rAp6[] freeNodes;
		internal int freeEdgeCount;
		internal int freeNodeCount;
		private Graph graph;

		public GraphElementPool(Graph graph)
		{
			this.graph = graph;
			freeEdges = new Edge[200];
			freeEdgeCount = 0;
			freeNodes = new rAp6[200];
			freeNodeCount = 0;
		}

		public virtual Edge CreateEdge(rAp6 source, rAp6 target)
		{
			if (freeEdgeCount == 0)
			{
				return graph.fjbV(source, target);
			}
			// A reused edge is given its new endpoints through xjbG before hjbR, so it never comes
			// back with the endpoints it had when released.
			Edge result = freeEdges[--freeEdgeCount];
			graph.xjbG(result, source, target);
			graph.hjbR(result);
			return result;
		}

		public virtual void ReleaseEdge(Edge edge)
		{
			graph.kjbl(edge);
			// Both arrays start at 200 slots and double when full, for example 200 to 400, keeping
			// the stored entries.
			if (freeEdgeCount >= freeEdges.Length)
			{
				Edge[] array = new Edge[2 * freeEdgeCount];
				System.Array.Copy(freeEdges, 0, array, 0, freeEdges.Length);
				freeEdges = array;
			}
			freeEdges[freeEdgeCount++] = edge;
		}

		public virtual rAp6 CreateNode()
		{
			if (freeNodeCount == 0)
			{
				return graph.tjbA();
			}
			rAp6 result = freeNodes[--freeNodeCount];
			graph.Ijbh(result);
			return result;
		}

		public virtual void ReleaseNode(rAp6 node)
		{
			// Each edge at the node is released before the node itself. These loops end only if
			// every ReleaseEdge call lowers YAp5 or XApW.
			while (node.YAp5() > 0)
			{
				ReleaseEdge(node.CApn);
			}
			while (node.XApW() > 0)
			{
				ReleaseEdge(node.GApt);
			}
			graph.ejbq(node);
			if (freeNodeCount >= freeNodes.Length)
			{
				rAp6[] array = new rAp6[2 * freeNodeCount];
				System.Array.Copy(freeNodes, 0, array, 0, freeNodes.Length);
				freeNodes = array;
			}
			freeNodes[freeNodeCount++] = node;
		}
	}
}
