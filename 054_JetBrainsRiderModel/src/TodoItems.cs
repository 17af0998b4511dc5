namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The TODO items of one file. No file of this part names its fields, so it carries none.
  /// </summary>
  public class TodoItems : FieldlessValue<TodoItems>
  {
  }
}
