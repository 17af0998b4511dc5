/*
 * Keeps an integer direction for every edge (0, 1 or 2, with Opposite swapping 1 and 2) and, for
 * every node, a first incoming and a first outgoing edge held in NodeInfo objects that are created
 * on first use. The callbacks lj5O, lj51 and Aj5m keep both records in step when edges are
 * replaced. Each new edge gets its direction copied, and the edge that embedding.n returns for it
 * gets the opposite value. HasSingleSourceAndSink checks the directions, AssignFirstEdges derives
 * the first-edge records from them, and DirectionProvider exposes them as an IDataProvider.
 */
using System.Runtime.CompilerServices;
using System.Text;
using zaldaNia.Algorithms;
namespace qAP9
{
	internal class EdgeOrientation : QVjJ
	{
		/// <summary>
		/// Per-node map, filled by GetNodeInfo; an entry holds the node's first incoming and first
		/// outgoing edge.
		/// </summary>
		protected NqCc nodeInfos;
		/// <summary>
		/// Per-edge direction, read as 0, 1 or 2 throughout; both maps come from the graph in the
		/// constructor and are passed back to it in DisposeMaps.
		/// </summary>
		protected XqXT directions;
		protected XV3n embedding;
		protected Graph graph;
		public EdgeOrientation(Graph sourceGraph)
		{
			embedding = null;
			graph = null;
			graph = sourceGraph;
			nodeInfos = sourceGraph.IjbT();
			directions = sourceGraph.Cjb0();
		}
		/// <summary>
		/// With the graph-only constructor, embedding stays null until SetEmbedding is called, yet
		/// lj5O, lj51, Aj5m, AssignFirstEdges and Describe all dereference it; this constructor
		/// sets it at once.
		/// </summary>
		public EdgeOrientation(XV3n planarEmbedding) : this(planarEmbedding.j())
		{
			SetEmbedding(planarEmbedding);
		}
		[SpecialName]
		public virtual void SetEmbedding(XV3n planarEmbedding)
		{
			embedding = planarEmbedding;
			planarEmbedding.a(this);
		}
		internal virtual XV3n GetEmbedding()
		{
			return embedding;
		}
		public virtual void DisposeMaps()
		{
			// Passes the two maps made by the constructor to graph.Djb6 and graph.Fjbv.
			graph.Djb6(nodeInfos);
			graph.Fjbv(directions);
		}
		public virtual void SetFirstIncoming(rAp6 node, Edge edge)
		{
			GetNodeInfo(node).SetFirstIncoming(edge);
		}
		public virtual void SetFirstOutgoing(rAp6 node, Edge edge)
		{
			GetNodeInfo(node).SetFirstOutgoing(edge);
		}
		public virtual Edge GetFirstIncoming(rAp6 node)
		{
			return GetNodeInfo(node).GetFirstIncoming();
		}
		public virtual Edge GetFirstOutgoing(rAp6 node)
		{
			return GetNodeInfo(node).GetFirstOutgoing();
		}
		public virtual int GetDirection(Edge edge)
		{
			return directions.GetInt(edge);
		}
		public virtual void SetDirection(Edge edge, int direction)
		{
			directions.SetInt(edge, direction);
		}
		/// <summary>
		/// Every part gets splitEdge's direction and the embedding.n edge of every part gets the
		/// opposite, so splitting a direction-1 edge into two parts gives both parts 1 and their
		/// paired edges 2. At the source, firstPart takes over any first-edge record splitEdge
		/// held; at the target, the paired edge of the last part takes over the record held by
		/// splitEdge's paired edge.
		/// </summary>
		public virtual void lj5O(Edge splitEdge, Edge[] parts)
		{
			rAp6 source = splitEdge.Source;
			rAp6 target = splitEdge.Target;
			int direction = directions.GetInt(splitEdge);
			int reverseDirection = Opposite(direction);
			Edge reverse = embedding.n(splitEdge);
			var firstPart = parts[0];
			for (int i = 0; i < parts.Length; i++)
			{
				directions.SetInt(parts[i], direction);
				directions.SetInt(embedding.n(parts[i]), reverseDirection);
			}
			Edge lastReverse = embedding.n(parts[parts.Length - 1]);
			if (splitEdge == GetFirstIncoming(source))
			{
				SetFirstIncoming(source, firstPart);
			}
			if (splitEdge == GetFirstOutgoing(source))
			{
				SetFirstOutgoing(source, firstPart);
			}
			// When embedding.n gives no paired edge for splitEdge, the target's records are left
			// as they are.
			if (reverse != null)
			{
				if (reverse == GetFirstIncoming(target))
				{
					SetFirstIncoming(target, lastReverse);
				}
				if (reverse == GetFirstOutgoing(target))
				{
					SetFirstOutgoing(target, lastReverse);
				}
			}
		}
		/// <summary>
		/// Reads parts[0] and parts[1], so at least two parts are needed. A record held by the
		/// first part at its source moves to mergedEdge, and a record held by the second part's
		/// paired edge at that edge's source moves to mergedEdge's paired edge.
		/// </summary>
		public virtual void lj51(Edge[] parts, Edge mergedEdge)
		{
			Edge mergedReverse = embedding.n(mergedEdge);
			Edge firstPart = parts[0];
			Edge secondReverse = embedding.n(parts[1]);
			if (GetFirstOutgoing(firstPart.Source) == firstPart)
			{
				SetFirstOutgoing(firstPart.Source, mergedEdge);
			}
			if (GetFirstIncoming(firstPart.Source) == firstPart)
			{
				SetFirstIncoming(firstPart.Source, mergedEdge);
			}
			if (GetFirstOutgoing(secondReverse.Source) == secondReverse)
			{
				SetFirstOutgoing(secondReverse.Source, mergedReverse);
			}
			if (GetFirstIncoming(secondReverse.Source) == secondReverse)
			{
				SetFirstIncoming(secondReverse.Source, mergedReverse);
			}
			directions.SetInt(mergedEdge, directions.GetInt(firstPart));
			// The paired edge gets the opposite value, so the merged pair keeps the same 1/2
			// relation that each part pair had.
			directions.SetInt(mergedReverse, Opposite(directions.GetInt(mergedEdge)));
		}
		public virtual void Aj5m(Edge edge, VVY4[] oldFaces, VVY4[] newFaces)
		{
			// Only the edge's paired direction is recomputed from the edge's own; the face arrays
			// are not used here.
			int direction = directions.GetInt(edge);
			directions.SetInt(embedding.n(edge), Opposite(direction));
		}
		public virtual void jj5p(Edge edge, VVY4[] oldFaces, VVY4[] newFaces)
		{
		}
		[SpecialName]
		public virtual IDataProvider GetDirectionProvider()
		{
			return new DirectionProvider(this);
		}
		/// <summary>
		/// Per node, counts edges from BApE with direction 1 and with direction 2, ignoring 0. A
		/// node with only 2s counts as a sink and one with only 1s as a source; for example,
		/// directions 1, 1, 0 make a source. True only when exactly one of each exists.
		/// </summary>
		public virtual bool HasSingleSourceAndSink()
		{
			int sinkCount = 0;
			int sourceCount = 0;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				int forwardCount = 0;
				int backwardCount = 0;
				fqJR edges = nodes.qjnJ.BApE(null);
				while (edges.vj5N())
				{
					int direction = GetDirection(edges.SjnK);
					if (direction == 1)
					{
						forwardCount++;
					}
					else if (direction == 2)
					{
						backwardCount++;
					}
					edges.fj57();
				}
				if (forwardCount == 0 && backwardCount > 0)
				{
					sinkCount++;
				}
				else if (forwardCount > 0 && backwardCount == 0)
				{
					sourceCount++;
				}
				nodes.fj57();
			}
			return sinkCount == 1 && sourceCount == 1;
		}
		/// <summary>
		/// Source and sink are skipped. For each other node, the cursor moves with qjnW past
		/// direction-0 edges and notes the first direction d. It then advances to the first edge
		/// with the other direction and records it, then advances to the next edge back at d and
		/// records that one. A direction-2 edge is recorded as first incoming and any other as
		/// first outgoing. For example, the order 0, 1, 1, 2, 2, 1 records the fourth edge as
		/// incoming and the sixth as outgoing.
		/// </summary>
		public virtual void AssignFirstEdges(rAp6 source, rAp6 sink)
		{
			gqJh nodes = embedding.j().Vjbm();
			while (nodes.vj5N())
			{
				if (!source.Equals(nodes.qjnJ) && !sink.Equals(nodes.qjnJ))
				{
					fqJR edges = nodes.qjnJ.BApE(null);
					while (edges.vj5N() && directions.GetInt(edges.SjnK) == 0)
					{
						edges.qjnW();
					}
					int firstDirection = directions.GetInt(edges.SjnK);
					// A first direction of 2 looks for 1 next; any other first direction looks for
					// 2.
					int otherDirection = firstDirection == 2 ? 1 : 2;
					while (edges.vj5N() && directions.GetInt(edges.SjnK) != otherDirection)
					{
						edges.qjnW();
					}
					if (directions.GetInt(edges.SjnK) == 2)
					{
						SetFirstIncoming(nodes.qjnJ, edges.SjnK);
					}
					else
					{
						SetFirstOutgoing(nodes.qjnJ, edges.SjnK);
					}
					while (edges.vj5N() && directions.GetInt(edges.SjnK) != firstDirection)
					{
						edges.qjnW();
					}
					if (directions.GetInt(edges.SjnK) == 2)
					{
						SetFirstIncoming(nodes.qjnJ, edges.SjnK);
					}
					else
					{
						SetFirstOutgoing(nodes.qjnJ, edges.SjnK);
					}
				}
				nodes.fj57();
			}
		}
		public virtual string Describe()
		{
			// One line per node of the embedding's graph; a record that was never set prints as
			// empty text, since string concatenation treats null as empty.
			StringBuilder text = new StringBuilder("\n");
			gqJh nodes = embedding.j().Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				text.Append("Node: " + node + " First Incoming: " + GetFirstIncoming(node) + " First Outgoing: " + GetFirstOutgoing(node) + "\n");
				nodes.fj57();
			}
			return text.ToString();
		}
		internal static int Opposite(int direction)
		{
			// Keeps 0 as 0, swaps 1 and 2, and maps any other value to -1.
			switch (direction)
			{
			case 0:
				return 0;
			case 1:
				return 2;
			case 2:
				return 1;
			default:
				return -1;
			}
		}
		protected virtual NodeInfo GetNodeInfo(rAp6 node)
		{
			// Creates the NodeInfo on first access, so the getters never see a null info; an unset
			// record still reads as a null edge.
			NodeInfo info = (NodeInfo)nodeInfos.Get(node);
			if (info == null)
			{
				info = CreateNodeInfo();
				nodeInfos.Set(node, info);
			}
			return info;
		}
		protected virtual NodeInfo CreateNodeInfo()
		{
			// Factory called by GetNodeInfo; a subclass can override it to store its own NodeInfo
			// type.
			return new NodeInfo();
		}
		/// <summary>
		/// Reads the owner's map on every call, so later SetDirection changes are seen rather than
		/// a snapshot.
		/// </summary>
		private sealed class DirectionProvider : DataProviderBase
		{
			private readonly EdgeOrientation owner;
			public DirectionProvider(EdgeOrientation orientation)
			{
				owner = orientation;
			}
			public override int GetInt(object g)
			{
				return owner.GetDirection((Edge)g);
			}
		}
		public class NodeInfo
		{
			private Edge firstIncoming;
			private Edge firstOutgoing;
			internal virtual void SetFirstIncoming(Edge edge)
			{
				firstIncoming = edge;
			}
			internal virtual void SetFirstOutgoing(Edge edge)
			{
				firstOutgoing = edge;
			}
			internal virtual Edge GetFirstIncoming()
			{
				return firstIncoming;
			}
			internal virtual Edge GetFirstOutgoing()
			{
				return firstOutgoing;
			}
		}
	}
}
