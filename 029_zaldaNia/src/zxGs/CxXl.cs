namespace zxGs
{
  /// <summary>
  /// Event arguments that carry an item that has been added or removed.
  /// </summary>
  public class vxXj<TItem> : System.EventArgs
  {

    /// <summary>
    /// The same field holds the item for both adding and removing.
    /// </summary>
    private readonly TItem newItem;

    /// <summary>
    /// Constructs a new instance using the specified item.
    /// </summary>
    /// <param name="item">The item that has been added or removed.</param>
    public vxXj([Fxfb] TItem item)
    {
      newItem = item;
    }

    /// <summary>
    /// Returns the item that has been added or removed.
    /// </summary>
    /// <returns>The item that has been added or removed.</returns>
    [Fxfb]
    public TItem Item
    {
      get { return newItem; }
    }
  }

  /// <summary>
  /// Event arguments for a stripe change that also carry the parent stripe and the table.
  /// </summary>
  public sealed class CxXl : vxXj<MxHz>
  {
    /// <summary>
    /// The parent stripe is required, but the table may be null when the stripe is not in a table.
    /// </summary>
    private readonly MxHz parentStripe;
    private readonly WxkL table;

    /// <summary>
    /// Constructs a new instance using the specified values.
    /// </summary>
    /// <param name="stripe">The stripe.</param>
    /// <param name="parentStripe">The parent stripe.</param>
    /// <param name="table">The table, if any.</param>
    public CxXl([Fxfb] MxHz stripe, [Fxfb] MxHz parentStripe, [CanBeNull] WxkL table)
        : base(stripe)
    {
      this.parentStripe = parentStripe;
      this.table = table;
    }

    /// <summary>
    /// Returns the parent stripe.
    /// </summary>
    [Fxfb]
    public MxHz zxXo
    {
      get { return parentStripe; }
    }

    /// <summary>
    /// Returns the table, which may be <c>null</c>.
    /// </summary>
    [CanBeNull]
    public WxkL Table
    {
      get { return table; }
    }
  }
}
