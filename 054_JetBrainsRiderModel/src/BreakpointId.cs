namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The id of a breakpoint: the key of a debugger session's breakpoints. No file of this part names its
  /// fields, so it carries none.
  /// </summary>
  public class BreakpointId : FieldlessValue<BreakpointId>
  {
  }
}
