namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of debugger sessions: a submodel of the solution model (member "debuggerSessionsHost"). No file
  /// of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class DebuggerSessionsHostModel : FieldlessModel<DebuggerSessionsHostModel>
  {
  }
}
