namespace zxGs;

/// <summary>
/// Mutable holder for a single long value, defaulting to 0.
/// </summary>
internal class LxTf
{
  private long value;

  public long a()
  {
    return value;
  }

  public void a(long value)
  {
    this.value = value;
  }
}
