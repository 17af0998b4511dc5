namespace JetBrains.Rider.Model.ExampleModel
{
  /// <summary>
  /// A selection in a text control. No file of this part names its fields, so it carries none.
  /// </summary>
  public class Selection : FieldlessValue<Selection>
  {
  }
}
