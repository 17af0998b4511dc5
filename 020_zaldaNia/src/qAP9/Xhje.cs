using zaldaNia.Algorithms;

namespace qAP9{
	/// <summary>
	/// Contains static algorithm methods that operate on <see cref="T:zaldaNia.Algorithms.Graph" />.
	/// </summary>
	public static class Xhje{
		/// <summary>
		/// Finds the groups of edges that connect the same pair of nodes.
		/// </summary>
		/// <param name="graph">The graph to work on.</param>
		/// <param name="b">A flag that indicates whether the direction of the edges is taken into account.</param>
		/// <param name="node">If given, only the edges at this specific node are examined.</param>
		/// <returns>
		/// One edge list for each group of at least two edges connecting the same pair of nodes.
		/// </returns>
		[NotNull]	
		public static Phhn[] Ehj2 ([NotNull] Graph graph ,bool b ,[CanBeNull] rAp6 node = null){
			XqXT groups = FindGroups(graph, node, b, false);
			return ToEdgeLists(graph, groups);
		}
		
		/// <summary>
		/// Finds all groups of edges that connect the same pair of nodes.
		/// </summary>
		/// <param name="graph">The graph to work on.</param>
		/// <param name="directed">A flag that indicates whether the direction of the edges is taken into account.</param>
		/// <returns>
		/// A map from a representative edge of each group to the group, or <c>null</c> if there are no such groups.
		/// </returns>
		internal static XqXT a (Graph graph ,bool directed){
			return FindGroups(graph, null, directed, true);
		}
		
		/// <summary>
		/// Finds the groups of edges that connect the same pair of nodes.
		/// </summary>
		/// <param name="graph">The graph to work on.</param>
		/// <param name="node">If given, only the edges at this node are examined.</param>
		/// <param name="directed">Whether the direction of the edges is taken into account.</param>
		/// <param name="balanced">Whether the representative edge follows the majority direction of its group.</param>
		/// <returns>
		/// A map from a representative edge of each group to the group, or <c>null</c> if there are no such groups.
		/// </returns>
		private static XqXT FindGroups (Graph graph ,rAp6 node ,bool directed ,bool balanced){
			NqCc groupsByNode = graph.IjbT();
			XqXT result = uhOT.ahOd();
			bool found = false;
			gqJh cursor;
			if (node == null){
				cursor = graph.Vjbm();
			}
			else{
				cursor = new Cqsf(node).iqsw();
			}
			while (cursor.vj5N()){
				rAp6 current = cursor.qjnJ;
				Phhn edges;
				if (directed){
					edges = new Phhn(current.BApE(null));
				}
				else{
					edges = CollectIncidentEdges(current);
				}
				found |= GroupEdges(current, edges, balanced, groupsByNode, result);
				if (node != null && directed){
					found |= GroupEdges(current, new Phhn(current.mApB(null)), balanced, groupsByNode, result);
				}
				cursor.fj57();
			}
			graph.Djb6(groupsByNode);
			if (found){
				return result;
			}
			return null;
		}
		
		/// <summary>
		/// Groups the given edges of a node by their opposite node and stores every group
		/// of more than one edge in <paramref name="result" />.
		/// </summary>
		/// <returns>
		/// Whether at least one group was stored.
		/// </returns>
		private static bool GroupEdges (rAp6 node ,Phhn edges ,bool balanced ,NqCc groupsByNode ,XqXT result){
			bool found = false;
			Cqsf opposites = new Cqsf();
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N()){
				Edge edge = edgeCursor.SjnK;
				rAp6 opposite = edge.jAye(node);
				if ((Phhn) groupsByNode.Get(opposite) != null){
					((Phhn) groupsByNode.Get(opposite)).Add(edge);
				}
				else{
					groupsByNode.Set(opposite, new Phhn(edge));
					opposites.Add(opposite);
				}
				edgeCursor.fj57();
			}
			gqJh nodeCursor = opposites.iqsw();
			while (nodeCursor.vj5N()){
				rAp6 opposite = nodeCursor.qjnJ;
				Phhn group = (Phhn) groupsByNode.Get(opposite);
				if (group != null && group.Count > 1){
					Edge representative;
					if (balanced){
						representative = ChooseRepresentative(group);
					}
					else{
						representative = group.Vhha();
					}
					result.Set(representative, group);
					found = true;
				}
				groupsByNode.Set(opposite, null);
				nodeCursor.fj57();
			}
			return found;
		}
		
		/// <summary>
		/// Chooses a representative edge for a group of edges that connect the same pair of nodes,
		/// so that it points in the direction shared by the majority of the group.
		/// </summary>
		private static Edge ChooseRepresentative (Phhn group){
			Edge first = group.Vhha();
			int num = 0;
			HhGx otherCell = null;
			for (HhGx cell = group.kqOD; cell != null; cell = cell.ShGg()){
				if (((Edge) cell.AhGX).Source != first.Source){
					if (otherCell == null){
						otherCell = cell;
					}
				}
				else{
					num++;
				}
			}
			if (group.Count - num <= num){
				return group.Ohh8();
			}
			return (Edge) group.WqOM(otherCell);
		}
		
		/// <summary>
		/// Collects the incoming edges of a node and its outgoing edges that are not self-loops.
		/// </summary>
		private static Phhn CollectIncidentEdges (rAp6 node){
			Phhn edges = new Phhn(node.BApE(null));
			fqJR cursor = node.mApB(null);
			while (cursor.vj5N()){
				Edge edge = cursor.SjnK;
				if (!edge.gAy7()){
					edges.Add(edge);
				}
				cursor.fj57();
			}
			return edges;
		}
		
		/// <summary>
		/// Creates one edge list per group from the map of groups, each group only once.
		/// </summary>
		private static Phhn[] ToEdgeLists (Graph graph ,XqXT groups){
			if (groups == null){
				return new Phhn[0];
			}
			qqOh lists = new qqOh();
			oqwb seen = new oqwb();
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N()){
				Edge edge = cursor.SjnK;
				if (seen.Add(edge)){
					Phhn group = (Phhn) groups.Get(edge);
					if (group != null){
						seen.ro(group);
						lists.Add(group);
					}
				}
				cursor.fj57();
			}
			return (Phhn[]) lists.fqOd(new Phhn[lists.Count]);
		}
	}
}
