namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The data context that an intention popup session is opened in. No file of this part names its members,
  /// so it is bound with its owner and carries nothing of its own.
  /// </summary>
  public class DataContextModel : FieldlessModel<DataContextModel>
  {
  }
}
