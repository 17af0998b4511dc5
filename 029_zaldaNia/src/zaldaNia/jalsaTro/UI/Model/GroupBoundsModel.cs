using System;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The bounds of a graph's group nodes, as a graph's lookup may provide them: it tells when a
  /// group's bounds changed, which the hierarchy manager listens to.
  /// </summary>
  public class GroupBoundsModel
  {
    /// <summary>Raised with a group node and its new bounds.</summary>
    public event Action<INode, RectD> BoundsChanged;

    internal void OnBoundsChanged(INode node, RectD oldBounds)
    {
      if (BoundsChanged != null) BoundsChanged(node, oldBounds);
    }
  }
}
