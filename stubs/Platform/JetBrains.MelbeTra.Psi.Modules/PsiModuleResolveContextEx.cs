// Stand-in for the product's context in which a module's references are resolved for a project (the code model is an
// engine, not rebuilt: one context that stands for the module in the project).
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Modules
{
  public static class PsiModuleResolveContextEx
  {
    public static IModuleReferenceResolveContext GetResolveContextEx(this IPsiModule module, IProject project) => new ModuleInProject(module, project);

    private sealed class ModuleInProject : IModuleReferenceResolveContext
    {
      public ModuleInProject(IPsiModule module, IProject project)
      {
        Module = module;
        Project = project;
      }

      public IPsiModule Module { get; }
      public IProject Project { get; }
    }
  }
}
