// Stand-in for the platform's places where the extended properties of a project's item are shown.
namespace JetBrains.ProjectModel.PropertiesExtender
{
  public enum PropertiesLocation
  {
    /// <summary>The IDE's own properties window.</summary>
    Global
  }
}
