// Stand-in for the product's styler of the errors view's nodes by their state (to be analysed again, ignored).
using JetBrains.MelbeTra.Feature.Services.Tree;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public interface ISweaItemStyleUpdater
  {
    void SetStyle(IRichTextLiveTreeNode richNode, bool canResetToDefault = false);
  }
}
