namespace zxGs
{
  /// <summary>
  /// Event arguments for a label change that also carry the owner of the label.
  /// </summary>
  public sealed class ExXQ : vxXj<sxyv>
  {
    /// <summary>
    /// The owner is needed because a label alone does not tell listeners what it belongs to.
    /// </summary>
    private readonly zxZu owner;

    /// <summary>
    /// Constructs a new instance using the specified values.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="owner">The owner of the label.</param>
    public ExXQ([Fxfb] sxyv label, [Fxfb] zxZu owner)
        : base(label)
    {
      this.owner = owner;
    }

    /// <summary>
    /// Returns the owner of the label.
    /// </summary>
    [Fxfb]
    public zxZu Owner
    {
      get { return owner; }
    }
  }
}
