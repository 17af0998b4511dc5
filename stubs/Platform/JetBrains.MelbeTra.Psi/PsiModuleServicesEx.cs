// Stand-in for the product's code model services of a module and its predefined types (the code model is an engine,
// not rebuilt).
using System.Linq;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiModuleServicesEx
  {
    /// <summary>The code model services of the running shell; null where it has none.</summary>
    public static IPsiServices GetPsiServices(this IPsiModule module) =>
      Shell.HasInstance ? Shell.Instance.GetComponents<IPsiServices>().FirstOrDefault() : null;

    public static PredefinedType GetPredefinedType(this IPsiModule module) => new PredefinedType(module);
  }
}
