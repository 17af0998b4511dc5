// Stand-in for the features' helpers of the code model: the code model's services of a solution.
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Psi
{
  public static class PsiExtensions
  {
    public static IPsiServices GetPsiServices(ISolution solution) => solution.GetPsiServices();
  }
}
