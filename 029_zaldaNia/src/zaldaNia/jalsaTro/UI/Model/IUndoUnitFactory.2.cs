/*
 * Makes one undo unit per graph change: adding or removing nodes, edges, ports, labels and bends,
 * and reconnecting an edge.
 */
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Creates the undo units for changes of the graph.
	/// </summary>
	public interface IUndoUnitFactory {

		IUndoUnit CreateNodeAddUnit(INode node);

		IUndoUnit CreateEdgeAddUnit(IEdge edge);

		IUndoUnit CreatePortAddUnit(IPort port);

		IUndoUnit CreateLabelAddUnit(ILabel label);

		IUndoUnit CreateBendAddUnit(IBend bend, int index);

		IUndoUnit CreateNodeRemoveUnit(INode node);

		IUndoUnit CreateEdgeRemoveUnit(IEdge edge);

		IUndoUnit CreateBendRemoveUnit(IBend bend);

		IUndoUnit CreatePortRemoveUnit(IPort port);

		IUndoUnit CreateLabelRemoveUnit(ILabel label);

		/// <summary>
		/// Takes the ports from before the reconnection, because the edge's SourcePort and
		/// TargetPort then give only the current ones.
		/// </summary>
		IUndoUnit CreateEdgeReconnectUnit(IEdge edge, IPort oldSource, IPort oldTarget);
	}
}
