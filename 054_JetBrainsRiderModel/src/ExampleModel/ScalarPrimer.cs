namespace JetBrains.Rider.Model.ExampleModel
{
  /// <summary>
  /// A scalar value of the example model's map. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ScalarPrimer : FieldlessValue<ScalarPrimer>
  {
  }
}
