namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A file to open, and reformat, with an existing solution. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class FileToOpen : FieldlessValue<FileToOpen>
  {
  }
}
