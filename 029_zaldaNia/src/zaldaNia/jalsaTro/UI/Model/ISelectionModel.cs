using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The selection of the items of a graph.
  /// </summary>
  public interface ISelectionModel : zaldaNia.Canvas.Model.ISelectionModel<zaldaNia.Canvas.Model.IModelItem>
  {
    /// <summary>
    /// Gets the selected nodes.
    /// </summary>
    [NotNull]
    zaldaNia.Canvas.Model.ISelectionModel<INode> SelectedNodes { get; }

    /// <summary>
    /// Gets the selected labels.
    /// </summary>
    [NotNull]
    zaldaNia.Canvas.Model.ISelectionModel<ILabel> SelectedLabels { get; }

    /// <summary>
    /// Gets the selected edges.
    /// </summary>
    [NotNull]
    zaldaNia.Canvas.Model.ISelectionModel<IEdge> SelectedEdges { get; }

    /// <summary>
    /// Gets the selected ports.
    /// </summary>
    [NotNull]
    zaldaNia.Canvas.Model.ISelectionModel<IPort> SelectedPorts { get; }

    /// <summary>
    /// Gets the selected bends.
    /// </summary>
    [NotNull]
    zaldaNia.Canvas.Model.ISelectionModel<IBend> SelectedBends { get; }
  }
}
