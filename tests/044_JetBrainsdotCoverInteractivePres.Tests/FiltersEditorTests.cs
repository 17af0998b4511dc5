using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.Help;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.Lifetimes;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Presentation.Tests
{
  [TestFixture]
  public class FiltersEditorTests
  {
    [Test]
    public void AddedFiltersGoIntoTheListAndAreGroupedByScopeThenKind()
    {
      // As the edit filters routine hands them in: the filters of the settings, edited in place.
      var filters = new List<FilterPresenter> {new FilterPresenter(new CoverageFilter("Tests*", "*", "*", "*", true), FilterKind.Exclude, FilterScope.Global)};
      using (var lifetime = new LifetimeDefinition())
      {
        var editor = new FiltersEditorPresenter(lifetime.Lifetime, filters, true, null, new HelpSystem());
        // The details dialog: the user types a class mask and saves.
        editor.ShowFilterDetailsEditor = (details, application) =>
        {
          details.Kind = FilterKind.Include;
          details.ClassMask = "My.*";
          details.SaveFilter.Execute(null);
          return details.DialogResult == true;
        };
        editor.AddFilter.Execute(null);

        var added = filters.Last();
        Assert.That(filters, Has.Count.EqualTo(2));
        Assert.That((added.Kind, added.Scope, added.AssemblyMask, added.ClassMask), Is.EqualTo((FilterKind.Include, FilterScope.Solution, "*", "My.*")));

        // Grouped by scope at the top, by kind below, the filters in the leaves.
        var scopes = editor.GroupedFiltersList.Groups.Cast<IFiltersMetagroupPresenter>().ToList();
        Assert.That(scopes.Select(g => g.GroupingPropertyValue), Is.EquivalentTo(new object[] {FilterScope.Global, FilterScope.Solution}));
        var solution = (IFiltersGroupPresenter) scopes.Single(g => Equals(g.GroupingPropertyValue, FilterScope.Solution)).Subgroups.Single();
        Assert.That(solution.GroupingProperty, Is.EqualTo(FiltersGroupingProperty.Kind));
        Assert.That(solution.Filters, Is.EqualTo(new[] {added}));

        // Grouping by kind puts kind at the top.
        editor.GroupedFiltersList.GroupingProperty = FiltersGroupingProperty.Kind;
        Assert.That(editor.GroupedFiltersList.Groups.Select(g => g.GroupingPropertyValue), Is.EquivalentTo(new object[] {FilterKind.Exclude, FilterKind.Include}));

        // The added filter is selected; deleting it, once confirmed, takes it out of the list.
        editor.ConfirmFilterDeleting = filter => true;
        Assert.That(editor.DeleteSelectedFilter.CanExecute(null), Is.True);
        editor.DeleteSelectedFilter.Execute(null);
        Assert.That(filters, Has.Count.EqualTo(1));
        Assert.That(editor.DeleteSelectedFilter.CanExecute(null), Is.False);
      }
    }

    [Test]
    public void CancelledNewFilterIsNotAddedAndOnlyOneFilterStaysSelected()
    {
      var filters = new List<FilterPresenter>
      {
        new FilterPresenter(FilterKind.Exclude, FilterScope.Global),
        new FilterPresenter(FilterKind.Include, FilterScope.Global)
      };
      using (var lifetime = new LifetimeDefinition())
      {
        // Without an open solution a new filter can only be global.
        var editor = new FiltersEditorPresenter(lifetime.Lifetime, filters, false, null, new HelpSystem());
        FilterScope? offered = null;
        editor.ShowFilterDetailsEditor = (details, application) =>
        {
          offered = details.Scope;
          return false;
        };
        editor.AddFilter.Execute(null);
        Assert.That(filters, Has.Count.EqualTo(2));
        Assert.That(offered, Is.EqualTo(FilterScope.Global));

        filters[0].IsSelected = true;
        filters[1].IsSelected = true;
        Assert.That(filters.Select(f => f.IsSelected), Is.EqualTo(new[] {false, true}));
      }
    }
  }
}
