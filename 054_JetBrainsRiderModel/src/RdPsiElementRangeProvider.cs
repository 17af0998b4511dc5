namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The provider of code element ranges: a submodel of the solution model (member
  /// "psiElementRangeProvider"). No file of this part names its members, so it is bound with the solution and
  /// carries nothing of its own.
  /// </summary>
  public class RdPsiElementRangeProvider : FieldlessModel<RdPsiElementRangeProvider>
  {
  }
}
