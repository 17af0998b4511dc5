namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A process that the debugger can attach to. No file of this part names its fields, so it carries none.
  /// </summary>
  public class ProcessInfo : FieldlessValue<ProcessInfo>
  {
  }
}
