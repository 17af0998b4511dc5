namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The properties of an object in the debugger. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ObjectPropertiesProxy : FieldlessValue<ObjectPropertiesProxy>
  {
  }
}
