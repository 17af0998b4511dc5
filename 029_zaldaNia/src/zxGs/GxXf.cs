namespace zxGs
{
  /// <summary>
  /// Event arguments that carry an item together with an old value.
  /// </summary>
  public class GxXf<TItem, TValue> : vxXj<TItem>
  {
    private TValue oldVal;

    /// <summary>
    /// Constructs a new instance using the specified values.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="oldValue">The old value</param>
    public GxXf([Fxfb] TItem item, [CanBeNull] TValue oldValue)
        : base(item)
    {
      // The old value may be null or default, for example when there was no previous value.
      FxXy = oldValue;
    }

    /// <summary>
    /// Returns the old value, which may be <c>null</c>.
    /// </summary>
    /// <returns>The old value.</returns>
    [CanBeNull]
    public TValue FxXy
    {
      get { return oldVal; }
      private set { oldVal = value; }
    }
  }
}
