namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The provider of stack trace filters: a submodel of the solution model (member
  /// "stackTraceFilterProvider"). No file of this part names its members, so it is bound with the solution
  /// and carries nothing of its own.
  /// </summary>
  public class StackTraceFilterProvider : FieldlessModel<StackTraceFilterProvider>
  {
  }
}
