namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The request to create a file from a template. No file of this part names its fields, so it carries none.
  /// </summary>
  public class RdCreateFromTemplateCommand : FieldlessValue<RdCreateFromTemplateCommand>
  {
  }
}
