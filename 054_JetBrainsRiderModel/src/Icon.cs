namespace JetBrains.Rider.Model
{
  /// <summary>
  /// An icon that the model's views show. No file of this part names its fields, so it carries none.
  /// </summary>
  public class Icon : FieldlessValue<Icon>
  {
  }
}
