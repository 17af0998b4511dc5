/*
 * Creates and maintains edges shown in a folding view for master edges whose source or target may
 * be collapsed. CreateEdge may return null; InitializeEdge and UpdateEdge receive the folding edge
 * with the master edges it represents.
 */
using System.Collections.Generic;

namespace jhp8
{
	public interface IFoldingEdgeConverter
	{
		[CanBeNull]
		Thdi CreateEdge([Lh03] PRAa factory, [Lh03] IFoldingView foldingView, [Lh03] Thdi masterEdge, [Lh03] zaldaNia.Graph.INode source, bool sourceCollapsed, [Lh03] zaldaNia.Graph.INode target, bool targetCollapsed);

		void InitializeEdge([Lh03] zRA8 state, [Lh03] IFoldingView foldingView, [Lh03] Thdi foldingEdge, [Lh03] IList<Thdi> masterEdges);

		void UpdateEdge([Lh03] zRA8 state, [Lh03] IFoldingView foldingView, [Lh03] Thdi foldingEdge, [Lh03] IList<Thdi> masterEdges);
	}
}
