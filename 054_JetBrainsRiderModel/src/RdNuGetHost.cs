namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of the NuGet tool: a submodel of the solution model (member "nuGetHost"). No file of this part
  /// names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class RdNuGetHost : FieldlessModel<RdNuGetHost>
  {
  }
}
