// Stand-in for the product's feature part that offers the groupings of the occurrence browsers it applies to.
using System.Collections.Generic;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Feature.Services.Occurrences;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public abstract class OccurrenceBrowserGroupingProvider
  {
    public abstract bool IsApplicable(TreeModelBrowserDescriptorBase descriptor);

    public abstract ICollection<TreeModelGrouping<IOccurrence>> GetGroupings(TreeModelBrowserDescriptorBase descriptor);
  }
}
