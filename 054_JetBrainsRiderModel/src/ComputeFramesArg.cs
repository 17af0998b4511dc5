namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request for the frames of a debugger execution context. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class ComputeFramesArg : FieldlessValue<ComputeFramesArg>
  {
  }
}
