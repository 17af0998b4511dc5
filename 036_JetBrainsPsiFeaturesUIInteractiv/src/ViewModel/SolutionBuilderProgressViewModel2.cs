using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel
{
  /// <summary>
  /// The progress bar under the solution's request in the dashboard's line of projects: the request's progress, from 0 to
  /// 1.
  /// </summary>
  public class SolutionBuilderProgressViewModel2 : AAutomation
  {
    public SolutionBuilderProgressViewModel2(Lifetime lifetime)
    {
      Progress = new Property<double>(lifetime, "SolutionBuilderProgressViewModel2::Progress");
    }

    public IProperty<double> Progress { get; }

    /// <summary>The bar's height in pixels, which the line of projects leaves for it.</summary>
    public double ProgressBarHeight => 4;
  }
}
