namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A command (step, resume) that a debugger session is given. No file of this part names its fields, so it
  /// carries none.
  /// </summary>
  public class ExecutionCommandProxy : FieldlessValue<ExecutionCommandProxy>
  {
  }
}
