/*
 * Keeps only the history items whose originating provider says they fall inside a given
 * FilterContextData scope; each provider decides what being in context means for its own items.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.DataProvider;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  public class LocalHistoryFilterByContextBase : ILocalHistoryFilterByContext
  {
    [NotNull]
    private readonly FilterContextData myContextData;

    public LocalHistoryFilterByContextBase([NotNull] FilterContextData contextData)
    {
      myContextData = contextData;
    }

    #region ILocalHistoryFilter Members

    string ILocalHistoryFilter.Name
    {
      get { return "Contextual Filter"; }
    }

    public IEnumerable<ILocalHistoryItem> Filter(IEnumerable<ILocalHistoryItem> items)
    {
      // Lazy LINQ: IsInContext runs for each item only when the result is enumerated, and each
      // item's OriginatingProvider is dereferenced, so it must be non-null.
      return from item in items
             where item.OriginatingProvider.IsInContext(myContextData, item)
             select item;
    }

    FilterContext ILocalHistoryFilterByContext.Context
    {
      // Reports the kind of context carried by the scope data this filter was built with.
      get { return myContextData.Context; }
    }

    #endregion
  }
}
