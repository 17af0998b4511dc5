namespace JetBrains.Rider.Model.Popups
{
  /// <summary>
  /// A popup menu. No file of this part names its members, so it is bound with its owner and carries nothing
  /// of its own.
  /// </summary>
  public class RdPopupMenuModel : FieldlessModel<RdPopupMenuModel>
  {
  }
}
