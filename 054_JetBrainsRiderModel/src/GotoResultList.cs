namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The results of a goto search. No file of this part names its fields, so it carries none.
  /// </summary>
  public class GotoResultList : FieldlessValue<GotoResultList>
  {
  }
}
