namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The parts of a stripe that can be hit.
  /// </summary>
  [System.Flags]
  public enum StripeHitParts
  {
    /// <summary>
    /// No part.
    /// </summary>
    None = 0,
    /// <summary>
    /// The stripe itself.
    /// </summary>
    Stripe = 1,
    /// <summary>
    /// The leading header.
    /// </summary>
    LeadingHeader = 2,
    /// <summary>
    /// The trailing header.
    /// </summary>
    TrailingHeader = 4,
    /// <summary>
    /// Both headers.
    /// </summary>
    Header = LeadingHeader | TrailingHeader,
    /// <summary>
    /// The near border.
    /// </summary>
    NearBorder = 8,
    /// <summary>
    /// The far border.
    /// </summary>
    FarBorder = 16,
    /// <summary>
    /// All parts.
    /// </summary>
    All = Stripe | Header | NearBorder | FarBorder,
  }
}
