namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of quick documentation: a submodel of the solution model (member "quickDocHost"). No file of
  /// this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class QuickDocHostModel : FieldlessModel<QuickDocHostModel>
  {
  }
}
