namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request for the children of a value in the debugger. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class ComputeValueChildrenArg : FieldlessValue<ComputeValueChildrenArg>
  {
  }
}
