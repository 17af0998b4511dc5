namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// An element of the generate window. No file of this part names its fields, so it carries none.
  /// </summary>
  public class GenerateWindowElementModel : FieldlessValue<GenerateWindowElementModel>
  {
  }
}
