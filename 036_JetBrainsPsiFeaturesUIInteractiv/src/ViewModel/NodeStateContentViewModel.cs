using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel
{
  /// <summary>
  /// The label of a build request's view: the solution's or the project's name, abbreviated to fit.
  /// </summary>
  public class NodeStateContentViewModel : AAutomation
  {
    public NodeStateContentViewModel(Lifetime lifetime)
    {
      Text = new Property<string>(lifetime, "NodeStateContentViewModel::Text");
    }

    public IProperty<string> Text { get; }
  }
}
