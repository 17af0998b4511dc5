// Stand-in for the IDE's model of a grid of controls (the IDE's UI, not rebuilt): its direction and its elements in
// order, each with its sizing.
using System.Collections.Generic;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeGrid : BeControl
  {
    public BeGrid(GridOrientation orientation)
    {
      Orientation = orientation;
    }

    public GridOrientation Orientation { get; }

    public List<(BeControl Control, BeSizingType Sizing)> Elements { get; } = new List<(BeControl, BeSizingType)>();
  }
}
