// Stand-in for the platform's helper of references to assemblies: the place to refer to an assembly at (its own file).
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public sealed class AssemblyReferencesHelper
  {
    private AssemblyReferencesHelper()
    {
    }

    public static AssemblyReferencesHelper GetInstance(ISolution solution) => new AssemblyReferencesHelper();

    /// <summary>Null for an assembly of no known place.</summary>
    public VirtualFileSystemPath GuessBestAssemblyToAddLocation(IProject project, IAssembly assembly) => assembly.Location?.AssemblyPhysicalPath;
  }
}
