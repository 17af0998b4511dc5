namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The helper that connects the debugger worker: a submodel of the solution model (member
  /// "debuggerWorkerConnectionHelper"). No file of this part names its members, so it is bound with the
  /// solution and carries nothing of its own.
  /// </summary>
  public class DebuggerWorkerConnectionHelperModel : FieldlessModel<DebuggerWorkerConnectionHelperModel>
  {
  }
}
