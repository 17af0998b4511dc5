namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A constant of an action's data context that travels over the protocol: the base of the constants that the
  /// editor's processes send with an action (part 015 derives its own). It carries nothing of its own; its
  /// subclasses' values are written by the reflection serializers with the name of their class.
  /// </summary>
  public abstract class RdDataConstant
  {
  }
}
