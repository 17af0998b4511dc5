/*
 * Holds one long count, read with GetCount and replaced by SetCount.
 */
namespace zxGs;

internal class ChangeCounter
{
  private long value;

  public long GetCount()
  {
    return value;
  }

  public void SetCount(long value)
  {
    this.value = value;
  }
}
