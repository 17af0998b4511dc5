namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Event arguments for a port and its <see cref="Owner"/>.
  /// </summary>
  public sealed class PortEventArgs : zaldaNia.Canvas.Model.ItemEventArgs<IPort>
  {
    /// <summary>
    /// The owner is passed in separately rather than read from the port, so it reflects the
    /// caller's view when the event was created.
    /// </summary>
    private readonly IPortOwner owner;

    /// <summary>
    /// Creates a new instance for the given port and owner.
    /// </summary>
    public PortEventArgs(IPort port, IPortOwner owner) : base(port)
    {
      this.owner = owner;
    }

    /// <summary>
    /// Gets the owner of the <see cref="IPort"/>.
    /// </summary>
    public IPortOwner Owner
    {
      get
      {
        return owner;
      }
    }
  }
}
