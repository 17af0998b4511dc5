/*
 * Tree model that records each value inserted through its own Insert, so that Clean can remove
 * exactly those values and leave the model empty again.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel
{
  public class TreeSimpleCleanableModel : TreeSimpleModel
  {
    private readonly IList<object> myValues = new List<object>();

    public void Insert(object parentValue, object childValue)
    {
      base.Insert(parentValue, childValue);
      myValues.Add(childValue);
    }

    public void Clean()
    {
      foreach (var value in myValues)
        Remove(value);
      myValues.Clear();
    }
  }
}
