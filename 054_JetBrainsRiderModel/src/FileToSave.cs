namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A file in the list that the file system model's call "refreshFiles" takes. No file of this part names
  /// its fields, so it carries none.
  /// </summary>
  public class FileToSave : FieldlessValue<FileToSave>
  {
  }
}
