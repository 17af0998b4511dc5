using zaldaNia.jalsaTro.Algorithms;
using YCollection = zaldaNia.jalsaTro.Util.ICollection;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// The port candidates of an edge's ends, as the layout stages gather them before a layout. Written from
	/// its callers; a plain working version: the candidates are taken as the graph gives them.
	/// </summary>
	public static class EdgeAnchorUtil
	{
		/// <summary>
		/// The edge's candidates at the given end: its candidate list where the graph holds candidate lists,
		/// else one candidate made from its port constraint, else null.
		/// </summary>
		public static YCollection GetPortCandidates(Graph graph, Edge edge, bool source)
		{
			IDataAccessor lists = graph.GetDataProvider(source ? PortCandidate.SourcePcListDpKey : PortCandidate.TargetPcListDpKey);
			if (lists != null)
			{
				return lists.Get(edge) as YCollection;
			}
			IDataAccessor constraints = graph.GetDataProvider(source ? PortConstraintKeys.SourcePortConstraintDpKey : PortConstraintKeys.TargetPortConstraintDpKey);
			PortConstraint constraint = constraints == null ? null : constraints.Get(edge) as PortConstraint;
			if (constraint == null)
			{
				return null;
			}
			ObjectList result = new ObjectList();
			result.Add(PortCandidate.Create(constraint));
			return result;
		}

		/// <summary>The candidates that are port candidates; null stays null.</summary>
		public static YCollection FilterPortCandidates(LayoutGraph graph, Edge edge, YCollection candidates, bool source)
		{
			if (candidates == null)
			{
				return null;
			}
			ObjectList result = new ObjectList();
			for (zaldaNia.jalsaTro.Util.IIterator it = candidates.GetIterator(); it.HasNext;)
			{
				object candidate = it.Next();
				if (candidate is PortCandidate)
				{
					result.Add(candidate);
				}
			}
			return result;
		}

		/// <summary>
		/// Both ends of a self-loop lie on the same node: where one end has candidates and the other none, the
		/// other takes the same candidates.
		/// </summary>
		public static void MatchSelfLoopCandidates(LayoutGraph graph, Edge edge, YCollection sourceCandidates, YCollection targetCandidates)
		{
			if (sourceCandidates.Empty)
			{
				sourceCandidates.AddAll(targetCandidates);
			}
			else if (targetCandidates.Empty)
			{
				targetCandidates.AddAll(sourceCandidates);
			}
		}
	}
}
