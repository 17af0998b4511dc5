// Stand-in for the IDE's UI automation model of a panel of usages to check (the protocol model is not rebuilt): the
// solution they are in, the usages grouped under their keys, whether the panel is enabled, and the signals of a usage
// checked or unchecked, by its index among all the usages.
using JetBrains.Collections.Viewable;
using JetBrains.ProjectModel;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeUsagesPanel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
    private readonly ISolution mySolution;

    public BeUsagesPanel(ISolution solution)
    {
      mySolution = solution;
    }

    public ISolution GetSolution() => mySolution;

    public BeUsagesContent Content { get; } = new BeUsagesContent();

    public IViewableProperty<bool> Enabled { get; } = new ViewableProperty<bool>(true);

    public ISignal<int> SetChecked { get; } = new Signal<int>();

    public ISignal<int> SetUnchecked { get; } = new Signal<int>();
  }
}
