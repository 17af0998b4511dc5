namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of the breakpoint helpers: a submodel of the solution model (member "breakpointHelperHost"). No
  /// file of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class BreakpointHelperHost : FieldlessModel<BreakpointHelperHost>
  {
  }
}
