namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The parts of a stripe that a location can hit.
  /// </summary>
  [System.Flags]
  public enum StripeSubregion
  {
    /// <summary>
    /// No stripe was found, hit test missed.
    /// </summary>
    None = 0,

    /// <summary>
    /// The hit location is located within the stripe's bounds.
    /// </summary>
    Stripe = 1,

    /// <summary>
    /// The hit location is located at the stripe's leading header.
    /// </summary>
    LeadingHeader = 2,

    /// <summary>
    /// The query location is located at the stripe's trailing header.
    /// </summary>
    TrailingHeader = 4,

    /// <summary>
    /// The hit location is located at either the leading or at the trailing header of the stripe.
    /// </summary>
    Header = 6,

    /// <summary>
    /// The query location is located near the left or top border, depending on the layout orientation.
    /// </summary>
    NearBorder = 8,

    /// <summary>
    /// The query location is located near the right or bottom border, depending on the layout orientation.
    /// </summary>
    FarBorder = 16,

    /// <summary>
    /// The hit location hit the stripe in any way.
    /// </summary>
    All = 31
  }
}
