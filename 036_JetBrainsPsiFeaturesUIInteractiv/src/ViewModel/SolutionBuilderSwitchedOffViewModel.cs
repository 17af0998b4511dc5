using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel
{
  /// <summary>
  /// What the dashboard shows while the incremental build is switched off.
  /// </summary>
  public class SolutionBuilderSwitchedOffViewModel : AAutomation
  {
  }
}
