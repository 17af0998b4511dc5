namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The effect of a highlighter description; it travels as its number. No file of the program names its members.
  /// </summary>
  public enum HighlighterEffectType
  {
  }
}
