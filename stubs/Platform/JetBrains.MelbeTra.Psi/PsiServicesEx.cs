// Stand-in for the platform's access to the PSI services of a solution: its component.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiServicesEx
  {
    public static IPsiServices GetPsiServices(this ISolution solution) => solution.GetComponent<IPsiServices>();
  }
}
