/*
 * A layout stage that also exposes a settable core layout stage.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
  public interface ICoreLayoutStage : ILayoutStage
  {
    ILayoutStage CoreLayouter { get; set; }
  }
}
