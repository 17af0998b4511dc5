// Stand-in for the project model's helpers of references to assemblies; the stand-ins' references live as long as the
// model that made them.
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;

namespace JetBrains.ProjectModel.Model2.References
{
  public static class ReferenceExtensions
  {
    /// <summary>A reference is valid while it names its target.</summary>
    public static bool IsValid(this IModuleToAssemblyReference reference) => reference?.ReferenceTarget != null;
  }
}
