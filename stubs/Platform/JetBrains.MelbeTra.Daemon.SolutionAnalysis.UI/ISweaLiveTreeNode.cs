// Stand-in for the product's node of the errors view's tree: the share of its issues that are ignored (1 for all), the
// issues it holds that can be ignored, and whether its files wait to be analysed again.
using JetBrains.DataFlow;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public interface ISweaLiveTreeNode
  {
    IProperty<double> Ignored { get; }

    IProperty<int> CanIgnore { get; }

    IProperty<bool> IsToBeReanalyzed { get; }
  }
}
