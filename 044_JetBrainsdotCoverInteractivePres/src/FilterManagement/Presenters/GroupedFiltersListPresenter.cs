/*
 * Presents the filter collection as a two-level tree grouped by scope and kind, with the
 * user-chosen grouping property at the top level. The whole tree is rebuilt through UpdateGroups
 * and BuildGroupsRec on any change to the collection, to a filter's Scope or Kind, or to
 * GroupingProperty. Each rebuild raises PropertyChanged for Groups. Leaf groups forward their
 * SelectedFilterEditingRequired requests through this presenter's event of the same name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.UI.Components;
using JetBrains.Common.Util;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters
{
  public class GroupedFiltersListPresenter: IGroupedFiltersListPresenter, INotifyPropertyChanged
  {
    private readonly Lifetime myLifetime;
    private readonly ICollectionEvents<FilterPresenter> myFilters;

    public event Action SelectedFilterEditingRequired;

    /// <summary>
    /// The order matters: UpdateGroups moves the chosen property to the end of a copy of this list,
    /// and the last entry becomes the outermost level. Each name must also match a property on the
    /// filter's runtime type, because grouping reads that property by reflection.
    /// </summary>
    private readonly IEnumerable<FiltersGroupingProperty> myAllowableGroupingProperties =
      new List<FiltersGroupingProperty>
      {
        FiltersGroupingProperty.Scope,
        FiltersGroupingProperty.Kind
      };

    private ICollection<IFiltersGroupPresenterBase> myGroups;

    private FiltersGroupingProperty myGroupingProperty = FiltersGroupingProperty.Scope;

    public GroupedFiltersListPresenter(Lifetime lifetime, ICollectionEvents<FilterPresenter> filters)
    {
      myLifetime = lifetime;
      myFilters = filters;

      myFilters.CollectionChanged += FiltersCollectionChangedHandler;

      // Keeps FilterPropertyChangedHandler attached to each filter while it is in the collection,
      // and detaches it when the filter leaves or the lifetime ends.
      myFilters.View(lifetime,
                     (lt, filter) =>
                     {
                       lt.AddBracket(
                         () => { filter.PropertyChanged += FilterPropertyChangedHandler; },
                         () => { filter.PropertyChanged -= FilterPropertyChangedHandler; });
                     });
      // Builds the initial tree so that Groups is set once construction finishes.
      UpdateGroups();
    }

    private void FilterPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
    {
      // Only a change to a property named like a grouping property, Scope or Kind, can move a
      // filter to another group; any other change leaves the tree as it is.
      if (myAllowableGroupingProperties
        .Any(groupingProperty => groupingProperty.ToString() == e.PropertyName))
      {
        UpdateGroups();
      }
    }

    private void FiltersCollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
    {
      UpdateGroups();
    }

    private void SelectedFilterEditingRequiredHandler()
    {
      if (SelectedFilterEditingRequired != null)
        SelectedFilterEditingRequired();
    }

    public IEnumerable<FiltersGroupingProperty> AllowableGroupingProperties => myAllowableGroupingProperties;

    public FiltersGroupingProperty GroupingProperty
    {
      get
      {
        return myGroupingProperty;
      }
      set
      {
        // Skipping an unchanged value avoids a needless notification and rebuild.
        if (myGroupingProperty == value)
          return;

        myGroupingProperty = value;
        OnPropertyChanged(nameof(GroupingProperty));

        UpdateGroups();
      }
    }

    public ICollection<IFiltersGroupPresenterBase> Groups
    {
      get
      {
        return myGroups;
      }
      private set
      {
        myGroups = value;
        OnPropertyChanged(nameof(Groups));
      }
    }

    private void UpdateGroups()
    {
      var groupingProperties = new JetList<FiltersGroupingProperty>(myAllowableGroupingProperties);

      // With the default Scope, the copy becomes [Kind, Scope], so filters are grouped by Scope
      // first and by Kind inside. Choosing Kind leaves [Scope, Kind], which gives the reverse
      // nesting.
      if (groupingProperties[groupingProperties.Count - 1] != myGroupingProperty)
      {
        groupingProperties.Remove(myGroupingProperty);
        groupingProperties.Add(myGroupingProperty);
      }

      Groups = BuildGroupsRec(myFilters, groupingProperties, groupingProperties.Count - 1);
    }

    /// <summary>
    /// Recursion ends at index zero. At that point the filters themselves become the group's
    /// contents.
    /// </summary>
    private ICollection<IFiltersGroupPresenterBase> BuildGroupsRec(IEnumerable<IFilterPresenter> filterPresenters, IReadOnlyList<FiltersGroupingProperty> groupingProperties, int groupingPropertyIndex)
    {
      return filterPresenters
        .GroupBy(filter =>
                 {
                   // Looks up the property by the enum value's name. The value read becomes the
                   // group key and is compared with Equals, so filters with equal values fall into
                   // one group.
                   var property = filter.GetType()
                     .GetProperty(groupingProperties[groupingPropertyIndex].ToString());

                   return property.GetValue(filter, null);
                 })
        .Select(group =>
                {
                  // Above index zero, each group becomes a metagroup whose children are built from
                  // its own filters at the next lower index.
                  if (groupingPropertyIndex > 0)
                    return (IFiltersGroupPresenterBase) new FiltersMetagroupPresenter(groupingProperties[groupingPropertyIndex],
                                                                 group.Key,
                                                                 BuildGroupsRec(group.ToList(),
                                                                                groupingProperties,
                                                                                groupingPropertyIndex - 1));

                  var filtersGroupPresenter = new FiltersGroupPresenter(groupingProperties[groupingPropertyIndex],
                                                                 group.Key,
                                                                 group.ToList());

                  // The forwarding subscription is tied to the presenter's lifetime, not to this
                  // group's place in the current tree.
                  myLifetime.AddBracket(
                   () => { filtersGroupPresenter.SelectedFilterEditingRequired += SelectedFilterEditingRequiredHandler; },
                   () => { filtersGroupPresenter.SelectedFilterEditingRequired -= SelectedFilterEditingRequiredHandler; });
                  return filtersGroupPresenter;
                })
        .CastList<IFiltersGroupPresenterBase>();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
