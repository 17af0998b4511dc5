/*
 * Signed-byte ranking method choice numbered 0 to 5; Pendulum is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  public enum RankingMethod : sbyte
  {
    Pendulum = 0,
    LinearSegments = 1,
    Polyline = 2,
    Tree = 3,
    Simplex = 4,
    MedianSimplex = 5,
  }
}
