// Stand-in for the project model's target of a reference to an assembly: the assembly's name.
using JetBrains.Metadata.Utils;

namespace JetBrains.ProjectModel.Model2.References
{
  public sealed class AssemblyReferenceTarget
  {
    public AssemblyReferenceTarget(AssemblyNameInfo assemblyName)
    {
      AssemblyName = assemblyName;
    }

    public AssemblyNameInfo AssemblyName { get; }
  }
}
