using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Provides visual creators for the items of a graph.
  /// </summary>
  public interface IVisualCreatorProvider
  {
    /// <summary>
    /// Gets the visual creator for nodes.
    /// </summary>
    [NotNull]
    IHitTestable GetNodeVisualCreator();

    /// <summary>
    /// Gets the visual creator for edges.
    /// </summary>
    [NotNull]
    IHitTestable GetEdgeVisualCreator();

    /// <summary>
    /// Gets the visual creator for labels.
    /// </summary>
    [NotNull]
    IHitTestable GetLabelVisualCreator();

    /// <summary>
    /// Gets the visual creator for ports.
    /// </summary>
    [NotNull]
    IHitTestable GetPortVisualCreator();

    /// <summary>
    /// Gets the visual creator for bends.
    /// </summary>
    [NotNull]
    IHitTestable GetBendVisualCreator();
  }
}
