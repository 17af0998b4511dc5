namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A search popup of one kind (the solution model's map "searchPopups"). No file of this part names its
  /// members, so it is bound with the map's entry and carries nothing of its own.
  /// </summary>
  public class SearchPopup : FieldlessModel<SearchPopup>
  {
  }
}
