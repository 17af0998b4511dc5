using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {

  /// <summary>
  /// The selection model for the items of a graph.
  /// </summary>
  public interface IGraphSelection : ISelectionModel<IModelItem> {

    /// <summary>
    /// Typed view on the selected nodes. Never null.
    /// </summary>
    [NotNull]
    ISelectionModel<INode> SelectedNodes { get; }

    /// <summary>
    /// Typed view on the selected labels. Never null.
    /// </summary>
    [NotNull]
    ISelectionModel<ILabel> SelectedLabels { get; }

    /// <summary>
    /// Typed view on the selected edges. Never null.
    /// </summary>
    [NotNull]
    ISelectionModel<IEdge> SelectedEdges { get; }

    /// <summary>
    /// Typed view on the selected ports. Never null.
    /// </summary>
    [NotNull]
    ISelectionModel<IPort> SelectedPorts { get; }

    /// <summary>
    /// Typed view on the selected bends. Never null.
    /// </summary>
    [NotNull]
    ISelectionModel<IBend> SelectedBends { get; }
  }
}
