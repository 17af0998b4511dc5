// Stand-in for the product's module of the project model that a code model's module is made of: the assembly of a
// compiled one; none for other modules here.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiModuleProjectEx
  {
    extension(IPsiModule module)
    {
      public IModule ContainingProjectModule => (module as CompiledTypeElements.AssemblyModule)?.Assembly;
    }
  }
}
