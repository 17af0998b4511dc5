// Stand-in for the platform's access to the PSI services of a solution: its component.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiServicesEx
  {
    public static IPsiServices GetPsiServices(this ISolution solution) => solution.GetComponent<IPsiServices>();

    extension(IPsiServices services)
    {
      /// <summary>The search engine of declared elements (the same as the one of asynchronous searches).</summary>
      public JetBrains.MelbeTra.Psi.Search.IFinder Finder => services.AsyncFinder;
    }
  }
}
