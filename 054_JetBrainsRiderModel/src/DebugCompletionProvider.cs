namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Completion in the debugger: a submodel of the solution model (member "debugCompletionProvider"). No file
  /// of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class DebugCompletionProvider : FieldlessModel<DebugCompletionProvider>
  {
  }
}
