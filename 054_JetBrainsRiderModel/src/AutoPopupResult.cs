namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The result of an auto-popup of the last focused text control. No file of this part names its fields, so
  /// it carries none.
  /// </summary>
  public class AutoPopupResult : FieldlessValue<AutoPopupResult>
  {
  }
}
