namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A file template. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdFileTemplate : FieldlessValue<RdFileTemplate>
  {
  }
}
