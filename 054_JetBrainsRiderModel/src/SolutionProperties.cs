namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The opened solution's properties: a submodel of the solution model (member "solutionProperties"). No
  /// file of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class SolutionProperties : FieldlessModel<SolutionProperties>
  {
  }
}
