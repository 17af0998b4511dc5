namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// A session of the pull members tool. No file of this part names its members, so it is bound with its
  /// owner and carries nothing of its own.
  /// </summary>
  public class PullToolSessionModel : FieldlessModel<PullToolSessionModel>
  {
  }
}
