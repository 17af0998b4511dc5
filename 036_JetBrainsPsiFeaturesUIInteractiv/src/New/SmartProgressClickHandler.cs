using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  /// <summary>
  /// The click on the build's progress bar, which shows the build results window.
  /// </summary>
  [SolutionComponent]
  public class SmartProgressClickHandler : ISmartProgressClickHandler
  {
    public SmartProgressClickHandler(Lifetime lifetime)
    {
      Clicked = new SimpleSignal(lifetime, "SmartProgressClickHandler::Clicked");
    }

    public ISimpleSignal Clicked { get; }
  }
}
