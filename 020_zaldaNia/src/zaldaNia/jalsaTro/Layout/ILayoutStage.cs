/*
 * Layout step contract: CanLayout tests a graph, and PerformLayout lays it out.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
  public interface ILayoutStage
  {
    bool CanLayout(LayoutGraph graph);
    void PerformLayout(LayoutGraph graph);
  }
}
