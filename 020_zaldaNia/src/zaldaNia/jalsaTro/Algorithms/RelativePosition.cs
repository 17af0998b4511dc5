/*
 * Two-value placement choice. After is zero, so it is the enum's default value.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  public enum RelativePosition
  {
    Before = 1,
    After = 0,
  }
}
