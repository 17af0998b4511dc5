namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A stack of a debugger execution context. No file of this part names its fields, so it carries none.
  /// </summary>
  public class StackProxy : FieldlessValue<StackProxy>
  {
  }
}
