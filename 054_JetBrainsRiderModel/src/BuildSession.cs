namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A build session of the solution builder. No file of this part names its members, so it is bound with its
  /// owner and carries nothing of its own.
  /// </summary>
  public class BuildSession : FieldlessModel<BuildSession>
  {
  }
}
