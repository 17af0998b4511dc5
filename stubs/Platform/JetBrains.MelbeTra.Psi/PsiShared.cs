// Stand-in for the language engine's access to its shared components: those of the running shell, none without one.
using System.Linq;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiShared
  {
    public static T TryGetComponent<T>() where T : class => Shell.HasInstance ? Shell.Instance.GetComponents<T>().FirstOrDefault() : null;
  }
}
