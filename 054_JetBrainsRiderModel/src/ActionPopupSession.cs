namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The session of the action popup: a submodel of the solution model (member "actionPopupSession"). No file
  /// of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class ActionPopupSession : FieldlessModel<ActionPopupSession>
  {
  }
}
