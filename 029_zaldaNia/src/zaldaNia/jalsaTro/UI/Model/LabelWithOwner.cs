using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Represents a label with its owner.
  /// </summary>
  public sealed class LabelWithOwner : ItemEventArgs<ILabel>
  {
    /// <summary>
    /// The owner is kept beside the label, so a handler still knows where the label was attached,
    /// for example after it has been removed.
    /// </summary>
    private readonly ILabelOwner owner;
    
    /// <summary>
    /// Creates this instance with the given label and owner.
    /// </summary>
    /// <param name="label">the label</param>
    /// <param name="owner">the owner of the label</param>
    public LabelWithOwner(ILabel label, ILabelOwner owner) : base(label)
    {
      this.owner = owner;
    }

    /// <summary>
    /// Returns the associated owner.
    /// </summary>
    /// <returns>the associated owner</returns>
    public ILabelOwner Owner
    {
      get
      {
        return owner;
      }
    }
  }
}
