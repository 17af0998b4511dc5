/*
 * Scores a placed label candidate with a double profit value.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{
  public interface IProfitModel
  {
    double CalculateProfit(PlacedLabel candidate);
  }
}
