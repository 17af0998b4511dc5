// Stand-in for the platform's provider of the groupings of a tree browser's items.
using System.Collections.Generic;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.TreeBrowser;

namespace JetBrains.MelbeTra.Feature.Services.Tree.GroupingManagement
{
  public interface IGroupingProvider<TItem>
  {
    ICollection<TreeModelGrouping<TItem>> GetGroupings(TreeModelBrowserDescriptorBase descriptor);

    bool IsApplicable(TreeModelBrowserDescriptorBase descriptor);
  }
}
