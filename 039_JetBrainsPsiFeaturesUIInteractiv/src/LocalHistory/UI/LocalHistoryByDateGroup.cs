/*
 * A tree grouping node for one calendar date. Its hash code comes only from the stored date.
 */
using System;
using JetBrains.Application.UI.TreeModels;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public class LocalHistoryByDateGroup
  {
    private readonly DateTime myDate;

    public LocalHistoryByDateGroup(DateTime date)
    {
      myDate = date;
    }

    public DateTime Date
    {
      get { return myDate; }
    }

    protected bool Equals(LocalHistoryByDateGroup other)
    {
      return myDate.Equals(other.myDate);
    }

    public override int GetHashCode()
    {
      return myDate.GetHashCode();
    }
  }
}
