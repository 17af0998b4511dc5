/*
 * Runs a kqxw algorithm per node group and merges the results. First, all but one edge of each
 * parallel-edge group from Xhje.Ehj2 is hidden. If the graph has a provider under ElHJ.QlHL, nodes
 * are grouped by that value and the inner algorithm runs once per group, with nodes outside the
 * group hidden. Results are concatenated in group order, then the hidden edges are restored.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	
	public class lhlm : OVrF
	{
		private static readonly object NoGroup = new object();

		private readonly OVrF innerAlgorithm;

		public lhlm()
		{
			innerAlgorithm = new kqxw();
		}

		public virtual gqJh BjW4(zaldaNia.Algorithms.Graph graph)
		{
			chOO edgeHider = HideParallelEdges(graph);
			IDataProvider groupIds = graph.ijb7(ElHJ.QlHL);
			gqJh result;
			if (groupIds == null)
			{
				result = innerAlgorithm.BjW4(graph);
			}
			else
			{
				Cqsf resultNodes = new Cqsf();
				Lqf3 groups = GroupNodes(graph, groupIds);
				chOO nodeHider = new chOO(graph);
				// All nodes are hidden first. Each pass calls vY6M on one group, runs the inner
				// algorithm, and hides the group again with xjbP.
				nodeHider.bY6B();
				IIterator cursor = groups.ri();
				while (cursor.HasNext())
				{
					Cqsf group = (Cqsf)cursor.Next();
					nodeHider.vY6M(group, true);
					resultNodes.LqOu(innerAlgorithm.BjW4(graph));
					nodeHider.xjbP(group);
				}
				nodeHider.xY6i();
				result = resultNodes.iqsw();
			}
			edgeHider?.xY6i();
			return result;
		}

		private static Lqf3 GroupNodes(zaldaNia.Algorithms.Graph graph, IDataProvider groupIds)
		{
			Lqf3 groups = new Lqf3();
			Bqwq groupsById = new Bqwq();
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				object id = groupIds.Get(node);
				if (id == null)
				{
					// Nodes whose group value is null share the NoGroup sentinel and so form a
					// single group.
					id = NoGroup;
				}
				Cqsf group = (Cqsf)groupsById.get_Item(id);
				if (group == null)
				{
					Cqsf newGroup = new Cqsf(node);
					groups.Add(newGroup);
					groupsById.set_Item(id, newGroup);
				}
				else
				{
					group.Add(node);
				}
			}
			return groups;
		}

		private static chOO HideParallelEdges(zaldaNia.Algorithms.Graph graph)
		{
			Phhn[] edgeGroups = Xhje.Ehj2(graph, false, null);
			chOO result = null;
			if (edgeGroups.Length != 0)
			{
				result = new chOO(graph);
				for (int i = 0; i < edgeGroups.Length; i++)
				{
					for (fqJR edges = edgeGroups[i].thhs(); edges.vj5N(); edges.fj57())
					{
						Edge edge = edges.SjnK;
						// The Vhha edge of each group stays visible, and the other edges in that
						// group are hidden.
						if (!ReferenceEquals(edge, edgeGroups[i].Vhha()))
						{
							result.xjbP(edge);
						}
					}
				}
			}
			return result;
		}
	}
}
