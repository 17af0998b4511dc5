namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The id of an editable entity (a document), which writability requests carry. No file of this part names
  /// its fields, so it carries none.
  /// </summary>
  public class EditableEntityId : FieldlessValue<EditableEntityId>
  {
  }
}
