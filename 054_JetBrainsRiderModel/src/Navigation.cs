namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A navigation that the solution model's signal "navigate" carries. No file of this part names its fields,
  /// so it carries none.
  /// </summary>
  public class Navigation : FieldlessValue<Navigation>
  {
  }
}
