/*
 * Shell-wide component that offers a single tree grouping for local history items, named "By Date"
 * and backed by LocalHistoryByDateGroupingProvider.
 */
using JetBrains.Application;
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  [ShellComponent]
  public class LocalHistoryGroupings
  {
    private readonly TreeModelGrouping<ILocalHistoryItem>[] myGroupings = {new TreeModelGrouping<ILocalHistoryItem>("By Date", new LocalHistoryByDateGroupingProvider())};

    public TreeModelGrouping<ILocalHistoryItem>[] Groupings
    {
      get { return myGroupings; }
    }
  }
}
