// Stand-in for the project model's store of what modules' references to assemblies resolved to; the stand-ins' model
// resolves none (it keeps no references between assemblies).
namespace JetBrains.ProjectModel.Model2.Assemblies.Interfaces
{
  public static class ModuleReferencesResolveStoreEx
  {
    /// <summary>Null for a reference that didn't resolve.</summary>
    public static IAssembly GetModuleToAssemblyResolveResult(this IModuleToAssemblyReference reference) => null;
  }
}
