namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The error stripe mark of a highlighter description; it travels as its number. No file of this part names
  /// its members.
  /// </summary>
  public enum ErrorStripeKind
  {
  }
}
