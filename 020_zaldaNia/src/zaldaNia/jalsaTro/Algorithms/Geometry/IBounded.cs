/*
 * Declares a single read-only BoundingBox property of type gbddhdmsnc for implementers.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
  public interface IBounded
  {
    gbddhdmsnc BoundingBox { get; }
  }
}
