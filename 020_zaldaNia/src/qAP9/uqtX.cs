/*
 * Scores a graph with three indices, each between 0 and 1, and combines them in a weighted mean
 * with weights 1, 2 and 4 over 7. The static a(...) returns null when yAmf() is 0. Otherwise it
 * hides gAy7() edges and duplicate edges through a chOO, builds an Aqop over the graph and the
 * values, and computes each index mostly from Aqop's graph b(). It then calls aqop.c() and
 * hider.xY6i() before returning. HasUniformSigns decides once whether edges are treated as
 * directed, and both the duplicate check and the connectivity index use that choice.
 */
using System;

namespace qAP9
{
	using IEdge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;

	internal class uqtX
	{
		private readonly double degreeIndex;
		private readonly double connectivityIndex;
		private readonly double layerIndex;
		private readonly double combinedIndex;
		private uqtX(double degreeIndex, double connectivityIndex, double layerIndex)
		{
			this.degreeIndex = degreeIndex;
			this.connectivityIndex = connectivityIndex;
			this.layerIndex = layerIndex;
			// Example: indices 1, 0.5 and 0.8 give (1 + 1 + 3.2)/7 ≈ 0.743.
			this.combinedIndex = (1*degreeIndex + 2*connectivityIndex + 4*layerIndex)/7;
		}

		internal virtual double a()
		{
			return combinedIndex;
		}

		internal virtual double b()
		{
			return degreeIndex;
		}

		internal virtual double c()
		{
			return connectivityIndex;
		}

		internal virtual double d()
		{
			return layerIndex;
		}

		internal static uqtX a(Graph graph, IDataProvider values, RqtS settings)
		{
			if (graph.yAmf() == 0)
			{
				return null;
			}
			chOO hider = new chOO(graph);
			// This runs before HideRedundantEdges because that method needs the flag to build its
			// keys.
			bool flag = HasUniformSigns(graph);
			HideRedundantEdges(graph, hider, flag);
			Aqop aqop = new Aqop(graph, values);
			double degree = DegreeIndex(graph, settings, aqop);
			double connectivity = ConnectivityIndex(graph, aqop, flag);
			double layer = LayerIndex(graph.ijb7(nhPx.JhPW), aqop);
			// Cleanup comes only after all three indices are computed: Aqop's c() first, then the
			// hider's xY6i().
			aqop.c();
			hider.xY6i();
			return new uqtX(degree, connectivity, layer);
		}

		/// <summary>
		/// Returns 1 unless f() exceeds 1 or Vjew() is below yAmf(). Otherwise each node with a
		/// nonzero XApW() adds squared shortfall below f() - 1 and squared excess above Vjew() + 1.
		/// With restricted set, nodes whose YAp5() is 0 are skipped. Example: f() = 4 and XApW() =
		/// 1 adds 4, so the score is (1000 - 4)/1000 = 0.996. The loop stops once the penalty
		/// reaches 1000, which scores 0.
		/// </summary>
		private static double DegreeIndex(Graph graph, RqtS settings, Aqop aqop)
		{
			if (settings.f() > 1 || settings.Vjew() < graph.yAmf())
			{
				double penalty = 0;
				Graph other = aqop.b();
				bool restricted = settings.i();
				gqJh cursor = other.Vjbm();
				while (cursor.vj5N() && penalty < 1000)
				{
					rAp6 node = cursor.qjnJ;
					int size = node.XApW();
					if (size != 0 && (!restricted || node.YAp5() != 0))
					{
						int below = settings.f() - size - 1;
						if (below > 0)
						{
							penalty += below*below;
						}
						int above = size - settings.Vjew() - 1;
						if (above > 0)
						{
							penalty += above*above;
						}
					}
					cursor.fj57();
				}
				if (penalty == 0)
				{
					return 1;
				}
				if (penalty >= 1000)
				{
					return 0;
				}
				return (1000 - penalty)/1000;
			}
			return 1;
		}

		/// <summary>
		/// Returns false if any VhPJ edge value is 0 or if values of both signs appear. Returns
		/// true with no provider, no edges, or values that all share one sign.
		/// </summary>
		private static bool HasUniformSigns(Graph graph)
		{
			IDataProvider edgeLengths = graph.ijb7(nhPx.VhPJ);
			if (edgeLengths != null)
			{
				bool zero = false;
				bool len_sig = false;
				fqJR firstEdge = graph.Cjbp();
				while (firstEdge.vj5N())
				{
					double iel = edgeLengths.GetDouble(firstEdge.SjnK);
					if (iel == 0)
					{
						return false;
					}
					if (iel > 0)
					{
						len_sig = true;
					}
					else
					{
						// Despite its name, zero records that a negative value was seen.
						zero = true;
					}
					if (zero && len_sig)
					{
						return false;
					}
					firstEdge.fj57();
				}
			}
			return true;
		}

		/// <summary>
		/// Hides every gAy7() edge and every edge whose key repeats an earlier one, keeping the
		/// first edge per key. Undirected, the edges A→B and B→A share one key, so the second is
		/// hidden.
		/// </summary>
		private static void HideRedundantEdges(Graph graph, chOO hider, bool directed)
		{
			oqwb edgeIndices = new oqwb();
			fqJR edgesCursor = graph.Cjbp();
			while (edgesCursor.vj5N())
			{
				IEdge edge = edgesCursor.SjnK;
				if (edge.gAy7())
				{
					hider.xjbP(edge);
				}
				else if (!edgeIndices.Add(CreateKey(edge, directed)))
				{
					hider.xjbP(edge);
				}
				edgesCursor.fj57();
			}
		}

		/// <summary>
		/// Builds the key from the endpoints' mApJ() values. Undirected keys are sorted so that
		/// either orientation gives the same pair.
		/// </summary>
		private static EdgeKey CreateKey(IEdge edge, bool directed)
		{
			int source = edge.Source.mApJ();
			int target = edge.Target.mApJ();
			if (directed)
			{
				return new EdgeKey(source, target);
			}
			return new EdgeKey(Math.Min(source, target), Math.Max(source, target));
		}

		/// <summary>
		/// Splits Aqop's graph into layers with hhlL.lhln, starting from aqop.a(). Returns sum(v) /
		/// sum(v·i) over layers i ≥ 1, where v is the value of the node mapped back by
		/// aqop.a(node). Example: a value of 2 in layer 1 and 2 in layer 3 gives 4 / (2 + 6) = 0.5.
		/// Returns 1 with no values, when vAmy() is 0, or when every weighted value is 0. A
		/// negative value throws.
		/// </summary>
		private static double LayerIndex(IDataProvider values, Aqop aqop)
		{
			Graph graph = aqop.b();
			if (values != null && graph.vAmy() != 0)
			{
				Cqsf[] layers = hhlL.lhln(graph, new Cqsf(aqop.a()));
				double sum = 0;
				double weightedSum = 0;
				for (int i = 1; i < layers.Length; i++)
				{
					gqJh node = layers[i].iqsw();
					while (node.vj5N())
					{
						rAp6 newNode = aqop.a(node.qjnJ);
						if (newNode != null)
						{
							double dist = values.GetDouble(newNode);
							if (dist < 0)
							{
								throw new InvalidOperationException();
							}
							weightedSum += dist*i;
							sum += dist;
						}
						node.fj57();
					}
				}
				if (weightedSum == 0)
				{
					return 1;
				}
				return sum/weightedSum;
			}
			return 1;
		}

		/// <summary>
		/// Maps each original edge's endpoints through aqop.b and asks aqop.a for a Cqo2. When both
		/// c() and d() are non-null and that pair is new, it increments the count stored for
		/// cye.b(); pairs are ordered or unordered per directed. It then averages NodeRatio over
		/// Aqop's graph and caps the result at 1.
		/// </summary>
		private static double ConnectivityIndex(Graph graph, Aqop aqop, bool directed)
		{
			Graph other = aqop.b();
			NqCc counts = other.IjbT();
			oqwb pairs = new oqwb();
			fqJR edgesCursor = graph.Cjbp();
			while (edgesCursor.vj5N())
			{
				IEdge edge = edgesCursor.SjnK;
				rAp6 node1 = aqop.b(edge.Source);
				rAp6 node2 = aqop.b(edge.Target);
				Aqop.Cqo2 cye = aqop.a(node1, node2);
				rAp6 other1 = cye.c();
				rAp6 other2 = cye.d();
				if (other1 != null && other2 != null && pairs.Add(NodePair.Create(other1, other2, directed)))
				{
					int crc = counts.GetInt(cye.b());
					counts.SetInt(cye.b(), crc + 1);
				}
				edgesCursor.fj57();
			}
			double total = 0;
			gqJh nodesCursor = other.Vjbm();
			while (nodesCursor.vj5N())
			{
				rAp6 node = nodesCursor.qjnJ;
				total += NodeRatio(node, directed, (IDataProvider)counts);
				nodesCursor.fj57();
			}
			double index = total/other.yAmf();
			// The count map is taken from Aqop's graph and is handed back to it once the total is
			// known.
			other.Djb6(counts);
			return Math.Min(1.0, index);
		}

		/// <summary>
		/// Divides a node's count by its possible neighbour pairs. XApW() = 4 gives 6 pairs
		/// undirected and 12 directed, so a count of 3 gives 0.5 or 0.25. Nodes with XApW() of 1 or
		/// less score 1.
		/// </summary>
		private static double NodeRatio(rAp6 node, bool directed, IDataProvider counts)
		{
			int degree = node.XApW();
			double ratio;
			if (degree > 1)
			{
				double pairCount = directed ? degree*(degree - 1) : degree*(degree - 1)*0.5;
				ratio = counts.GetInt(node)/pairCount;
			}
			else
			{
				ratio = 1;
			}
			return ratio;
		}

		/// <summary>
		/// Value key for the duplicate check. The hash is 31·first + second, matching Equals.
		/// </summary>
		private class EdgeKey
		{
			internal readonly int first;
			internal readonly int second;
			internal EdgeKey(int first, int second)
			{
				this.first = first;
				this.second = second;
			}

			public override bool Equals(object obj)
			{
				if (this == obj)
				{
					return true;
				}
				if (obj == null)
				{
					return false;
				}
				if (this.GetType() != obj.GetType())
				{
					return false;
				}
				EdgeKey ixt = (EdgeKey)obj;
				if (this.first != ixt.first)
				{
					return false;
				}
				if (this.second != ixt.second)
				{
					return false;
				}
				return true;
			}

			public override int GetHashCode()
			{
				int result = this.first;
				result = 31*result + this.second;
				return result;
			}
		}

		private class NodePair
		{
			private readonly int first;
			private readonly int second;

			private NodePair(int first, int second)
			{
				this.first = first;
				this.second = second;
			}

			/// <summary>
			/// Undirected pairs are stored with the smaller mApJ() first, so (a, b) and (b, a)
			/// count once.
			/// </summary>
			internal static NodePair Create(rAp6 node1, rAp6 node2, bool directed)
			{
				int index1 = node1.mApJ();
				int index2 = node2.mApJ();
				if (directed)
				{
					return new NodePair(index1, index2);
				}
				if (index1 < index2)
				{
					return new NodePair(index1, index2);
				}
				return new NodePair(index2, index1);
			}

			public override bool Equals(object obj)
			{
				if (this == obj)
				{
					return true;
				}
				if (obj == null)
				{
					return false;
				}
				if (this.GetType() != obj.GetType())
				{
					return false;
				}
				NodePair ixt = (NodePair)obj;
				if (this.first != ixt.first)
				{
					return false;
				}
				if (this.second != ixt.second)
				{
					return false;
				}
				return true;
			}

			public override int GetHashCode()
			{
				int result = this.first;
				result = 31*result + this.second;
				return result;
			}
		}
	}
}
