namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request for the locals of a frame. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ComputeFrameLocalsArg : FieldlessValue<ComputeFrameLocalsArg>
  {
  }
}
