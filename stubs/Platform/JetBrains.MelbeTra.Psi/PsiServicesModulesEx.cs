// Stand-in for the language engine's modules of a solution's code model (an engine, not rebuilt): the code model is not
// here, so it has no modules.
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiServicesModulesEx
  {
    private static readonly NoModules ourNoModules = new NoModules();

    extension(IPsiServices services)
    {
      public IPsiModules Modules => services as IPsiModules ?? ourNoModules;
    }

    private sealed class NoModules : IPsiModules
    {
      public IPsiModule GetPrimaryPsiModule(IAssembly assembly, TargetFrameworkId targetFrameworkId) => null;
    }
  }
}
