namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The locals of a frame. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ComputeFrameLocalsResult : FieldlessValue<ComputeFrameLocalsResult>
  {
  }
}
