/*
 * Adds a Point property of type jsnpsb to the general ICursor iteration contract.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
  public interface IPointCursor : ICursor
  {
    jsnpsb Point { get; }
  }
}
