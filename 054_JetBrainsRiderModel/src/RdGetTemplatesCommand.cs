namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request for the file templates. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdGetTemplatesCommand : FieldlessValue<RdGetTemplatesCommand>
  {
  }
}
