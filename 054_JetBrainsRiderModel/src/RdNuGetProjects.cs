namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The projects that a NuGet uninstall request is for. No file of this part names its fields, so it carries
  /// none.
  /// </summary>
  public class RdNuGetProjects : FieldlessValue<RdNuGetProjects>
  {
  }
}
