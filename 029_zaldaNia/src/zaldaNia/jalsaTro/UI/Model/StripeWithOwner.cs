using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Represents a stripe with its owner stripe.
  /// </summary>
  public sealed class StripeWithOwner : ItemEventArgs<IStripe>
  {
    /// <summary>
    /// The owner is stored as given; a root stripe may carry a null owner here.
    /// </summary>
    private readonly IStripe owner;

    /// <summary>
    /// Creates this instance with the given stripe and owner.
    /// </summary>
    /// <param name="stripe">the stripe</param>
    /// <param name="owner">the owner stripe</param>
    public StripeWithOwner(IStripe stripe, IStripe owner) : base(stripe)
    {
      this.owner = owner;
    }

    /// <summary>
    /// Returns the associated owner stripe.
    /// </summary>
    public IStripe Owner
    {
      get
      {
        return owner;
      }
    }
  }
}
