/*
 * Write-only integer Value property, so callers can push a number but cannot read it back.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
  public interface IIntValueSetter
  {
    int Value
    {
      set;
    }
  }
}
