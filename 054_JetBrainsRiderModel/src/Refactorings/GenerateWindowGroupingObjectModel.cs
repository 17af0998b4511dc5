namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// A grouping object of the generate window. No file of this part names its fields, so it carries none.
  /// </summary>
  public class GenerateWindowGroupingObjectModel : FieldlessValue<GenerateWindowGroupingObjectModel>
  {
  }
}
