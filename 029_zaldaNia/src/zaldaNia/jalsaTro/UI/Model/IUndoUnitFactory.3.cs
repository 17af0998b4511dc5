/*
 * Factory for undo units that capture or restore the state of nodes, edges, ports, labels and
 * bends, plus one that records an edge's earlier ports.
 */
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
	public interface IUndoUnitFactory
	{
		IUndoUnit CaptureNodeState( INode node );

		IUndoUnit CaptureEdgeState( IEdge edge );

		IUndoUnit CapturePortState( IPort port );

		IUndoUnit CaptureLabelState( ILabel label );

		/// <summary>
		/// Unlike the restore counterpart, capturing a bend also takes an index.
		/// </summary>
		IUndoUnit CaptureBendState( IBend bend, int index );

		IUndoUnit RestoreNodeState( INode node );

		IUndoUnit RestoreEdgeState( IEdge edge );

		IUndoUnit RestoreBendState( IBend bend );

		IUndoUnit RestorePortState( IPort port );

		IUndoUnit RestoreLabelState( ILabel label );

		IUndoUnit CreateEdgeReconnectionState( IEdge edge, IPort oldSource, IPort oldTarget );
	}
}
