// Stand-in for the language engine's modules of the code model (an engine, not rebuilt): the module of an assembly.
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.MelbeTra.Psi.Modules
{
  public interface IPsiModules
  {
    /// <summary>The assembly's module for the target framework; null where the code model has none.</summary>
    IPsiModule GetPrimaryPsiModule(IAssembly assembly, TargetFrameworkId targetFrameworkId);
  }
}
