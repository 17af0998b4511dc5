namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A breakpoint of a debugger session. No file of this part names its members, so it is bound with its
  /// owner and carries nothing of its own.
  /// </summary>
  public class BreakpointModel : FieldlessModel<BreakpointModel>
  {
  }
}
