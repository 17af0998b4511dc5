/*
 * Declares the data-context keys, each with its own name, under which the local history view, the
 * history manager and the filtered history are put into and read from a data context.
 */
using JetBrains.Application.DataContext;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  public static class LocalHistoryBrowser
  {
    public static readonly DataConstant<LocalHistoryView> VIEW = new DataConstant<LocalHistoryView>("LocalHistoryView");
    public static readonly DataConstant<ILocalHistoryManager> HISTORY_MANAGER = new DataConstant<ILocalHistoryManager>("LocalHistoryManager");
    public static readonly DataConstant<IFilteredHistory> FILTERED_HISTORY = new DataConstant<IFilteredHistory>("FilteredHistory");
  }
}
