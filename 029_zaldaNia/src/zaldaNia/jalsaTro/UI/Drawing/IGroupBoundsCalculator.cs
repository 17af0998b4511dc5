using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Calculates the bounds of a group node.
  /// </summary>
  public interface IGroupBoundsCalculator
  {
    /// <summary>
    /// Calculates the bounds of the given group node.
    /// </summary>
    RectD CalculateBounds(IHierarchy<INode> hierarchy, INode groupNode);
  }
}
