// Stand-in for the platform's components reached through the code model services: the running shell's, and its locks.
using JetBrains.Application.Threading;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiServicesComponentsEx
  {
    extension(IPsiServices services)
    {
      public T GetComponent<T>() => Shell.Instance.GetComponent<T>();

      public IShellLocks Locks => Shell.Instance.Locks;
    }
  }
}
