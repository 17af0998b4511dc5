// Stand-in for the product's service of the solution-wide analysis, whose UI the interactive part gives.
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon
{
  public abstract class SolutionAnalysisService
  {
    /// <summary>The solution's service; null when the solution has none.</summary>
    public static SolutionAnalysisService GetInstance(ISolution solution) => solution.TryGetComponent<SolutionAnalysisService>();

    public abstract void NavigateInErrorsView(IPsiSourceFile sourceFile);

    /// <summary>Asks whether to turn the analysis on; true to turn it on.</summary>
    public abstract bool ShowEnablingAnalysisWarning(IWin32Window parent, IWindowBranding windowBranding);
  }
}
