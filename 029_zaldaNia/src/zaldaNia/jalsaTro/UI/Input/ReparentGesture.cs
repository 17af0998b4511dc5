namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Possible ways of re-parenting a Stripe.
  /// </summary>
  public enum ReparentGesture
  {
    /// <summary>
    /// The stripe is inserted as a child.
    /// </summary>
    AddChild,
    /// <summary>
    /// The stripe is inserted before the sibling.
    /// </summary>
    InsertBefore,
    /// <summary>
    /// The stripe is inserted after the sibling. 
    /// </summary>
    InsertAfter,
    /// <summary>
    /// The stripe may not be inserted at the specified location.
    /// </summary>
    Invalid
  }
}
