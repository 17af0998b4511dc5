/*
 * Barycenter or median weighting, with Barycenter as the zero default.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  public enum WeightHeuristic : sbyte
  {
    Barycenter = 0,
    Median = 1,
  }
}
