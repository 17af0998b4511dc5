/*
 * Automation for the newer indicator look; it reuses an existing indicator automation for its
 * progress and label and carries the theming service that colors its background.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.UIAutomation;


namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New;

public class ErrorsViewIndicatorNewAutomation : AAutomation
{
  public ErrorsViewIndicatorNewAutomation(ErrorsViewIndicatorAutomation original, ITheming theming)
  {
    Original = original;
    Theming = theming;
  }

  public ITheming Theming { get; }
  public ErrorsViewIndicatorAutomation Original { get; }
}
