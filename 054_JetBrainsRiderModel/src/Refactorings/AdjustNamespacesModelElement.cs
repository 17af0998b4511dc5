namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// An element of the adjust namespaces refactoring. No file of this part names its fields, so it carries
  /// none.
  /// </summary>
  public class AdjustNamespacesModelElement : FieldlessValue<AdjustNamespacesModelElement>
  {
  }
}
