/*
 * Produces undo units for graph edits: one for each creation or removal of nodes, edges, ports,
 * labels and bends, and one for reconnecting an edge.
 */
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface IUndoUnitFactory {
    IUndoUnit CreateNodeUndoUnit(INode node);
    IUndoUnit CreateEdgeUndoUnit(IEdge edge);
    IUndoUnit CreatePortUndoUnit(IPort port);
    IUndoUnit CreateLabelUndoUnit(ILabel label);
    /// <summary>
    /// Bend creation also takes the bend's index within its edge.
    /// </summary>
    IUndoUnit AddBendUndoUnit(IBend bend, int index);

    IUndoUnit RemoveNodeUndoUnit(INode node);
    IUndoUnit RemoveEdgeUndoUnit(IEdge edge);
    IUndoUnit RemoveBendUndoUnit(IBend bend);
    IUndoUnit RemovePortUndoUnit(IPort port);
    IUndoUnit RemoveLabelUndoUnit(ILabel label);

   /// <summary>
   /// Takes the previous source and target ports along with the edge.
   /// </summary>
   IUndoUnit ReconnectEdgeUndoUnit(IEdge edge, IPort oldSource, IPort oldTarget);
  }
}
