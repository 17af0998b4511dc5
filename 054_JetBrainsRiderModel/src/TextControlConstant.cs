namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The constant of an action's data context that names a text control; part 015 adds it to the protocol's types
  /// catalog. No file names its members, so it carries nothing of its own.
  /// </summary>
  public class TextControlConstant : RdDataConstant
  {
  }
}
