using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  /// <summary>
  /// The build's stacked progress bar: its segments and the build's progress; the view lays it out vertically when it is
  /// taller than it is wide.
  /// </summary>
  public class SmartProgressViewModel : AAutomation
  {
    public SmartProgressViewModel(IProperty<SmartProgress> smartProgress, IProperty<decimal> progress)
    {
      SmartProgress = smartProgress;
      Progress = progress;
    }

    public IProperty<SmartProgress> SmartProgress { get; }

    /// <summary>From 0 to 1.</summary>
    public IProperty<decimal> Progress { get; }

    public bool IsVertical { get; set; }
  }
}
