// Stand-in for the platform's manager of the groupings of tree browsers: those of the providers of the container's
// feature parts that apply to a descriptor, each made a live grouping whose groups of an item are its providers' groups,
// the outer first (an item in no group of a provider gets none of it); a grouping of the items of a type as providers
// of the groups of any item.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.IDE.TreeBrowser;

namespace JetBrains.MelbeTra.Feature.Services.Tree.GroupingManagement
{
  [ShellComponent]
  public class GroupingManager
  {
    private readonly IComponentContainer myContainer;

    public GroupingManager(IComponentContainer container)
    {
      myContainer = container;
    }

    public IEnumerable<LiveTreeModelGrouping<TGroup>> GetLiveGroupings<TItem, TGroup>(TreeModelBrowserDescriptorBase descriptor) =>
      myContainer.GetComponents<IGroupingProvider<TItem>>().Where(provider => provider.IsApplicable(descriptor))
        .SelectMany(provider => provider.GetGroupings(descriptor))
        .Select(grouping => new LiveTreeModelGrouping<TGroup>(grouping.Name, item => item is TItem typed
          ? grouping.GroupProviders.Select(groupProvider => groupProvider.ExtractGroupObject(typed)).Where(group => group != null).Cast<TGroup>()
          : Enumerable.Empty<TGroup>()));

    /// <summary>The group of an item: null for none, a sequence (not a string) for several.</summary>
    public delegate object GroupObjectProvider(object item);

    /// <summary>A grouping of the items of a type as providers of the groups of any item (none for another type).</summary>
    public static class LiveTreeGroupProvider<TItem, TGroup>
    {
      public static LiveTreeGrouping Convert(JetBrains.Application.UI.TreeModels.TreeModelGrouping<TItem> grouping) =>
        new LiveTreeGrouping(grouping.Name, grouping.GroupProviders
          .Select(provider => (GroupObjectProvider) (item => item is TItem typed ? provider.ExtractGroupObject(typed) : null)).ToList());
    }

    /// <summary>A grouping's name and its providers of groups, the outer first.</summary>
    public sealed class LiveTreeGrouping
    {
      public LiveTreeGrouping(string name, IList<GroupObjectProvider> providers)
      {
        Name = name;
        Providers = providers;
      }

      public string Name { get; }

      public IList<GroupObjectProvider> Providers { get; }
    }
  }
}
