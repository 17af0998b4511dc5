namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The debugger's host on the code model side: a submodel of the solution model (member "psiDebuggerHost").
  /// No file of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class PsiDebuggerHostModel : FieldlessModel<PsiDebuggerHostModel>
  {
  }
}
