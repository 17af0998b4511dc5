using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  /// <summary>
  /// Asks for the errors of the last build to be shown: a click on a build request's view fires the signal, and the build
  /// results browser shows its window when it exists.
  /// </summary>
  [SolutionComponent]
  public class ErrorsWindowShowRequester
  {
    public ErrorsWindowShowRequester(Lifetime lifetime)
    {
      NeedShow = new SimpleSignal(lifetime, "ErrorsWindowShowRequester::NeedShow");
    }

    public ISimpleSignal NeedShow { get; }
  }
}
