namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The stages of the solution's life: a submodel of the solution model (member "solutionLifecycle"). No
  /// file of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class SolutionLifecycle : FieldlessModel<SolutionLifecycle>
  {
  }
}
