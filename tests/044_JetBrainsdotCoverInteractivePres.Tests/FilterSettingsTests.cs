/*
 * Checks that dotCover's filter settings survive a round trip through the UI presenters. The first
 * test seeds a FilterSettingsManager over a fresh SettingsStore and reads its filters into
 * FilterPresenter objects through the EditFiltersRoutine's private methods. It then edits that
 * same list with a FiltersEditorPresenter whose dialogs are replaced by delegates, writes the list
 * back and reads the store with a second manager. The second test shows the filtering options page
 * editing the excluded file masks directly in an OptionsSettingsSmartContext.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.StringCollectionEdit.Impl;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.Options;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Actions;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Options;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.Lifetimes;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Presentation.Tests
{
  [TestFixture]
  public class FilterSettingsTests
  {
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks => null;
      public IThreading Threading => null;
      public ISettingsStore Settings => null;
    }

    // The edit routine's steps around its dialog (which is WPF's, and doesn't run here): the settings' filters read into
    // the editor's list, and the list written back when the dialog is accepted.
    private static List<FilterPresenter> ReadFilters(EditFiltersRoutine routine) =>
      ((ICollection<FilterPresenter>) typeof(EditFiltersRoutine).GetMethod("GetFilterPresentersBySettings", BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(routine, null)).ToList();

    /// <summary>
    /// Like ReadFilters, this looks up a private instance method by name; if the name no longer
    /// matches, GetMethod returns null and the call fails with a NullReferenceException rather than
    /// an assertion.
    /// </summary>
    private static void WriteFilters(EditFiltersRoutine routine, IEnumerable<FilterPresenter> filters) =>
      typeof(EditFiltersRoutine).GetMethod("UpdateSettingsByFilterPresenters", BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(routine, new object[] {filters});

    [Test]
    public void FiltersEditedInTheEditorAreSavedThroughTheFilterSettingsManager()
    {
      var store = new SettingsStore();
      var manager = new FilterSettingsManager(store);
      // The include list is empty and the exclude list holds one enabled filter; its first mask is
      // the module mask, as the assertions on the saved set show.
      manager.SetCoverageFiltersForScope(FilterScope.Global,
        new CoverageFilterSet(new CoverageFilter[0], new[] {new CoverageFilter("Tests*", "*", "*", "*", true)}));
      manager.SetAttributeFiltersForScope(FilterScope.Global, new AttributeFilterSet(new[] {new AttributeFilter("*Generated*", true)}));
      var routine = new EditFiltersRoutine(manager, new UIApplication(), new HelpSystem());

      var filters = ReadFilters(routine);
      // Each setting becomes one presenter: the coverage filter shows its attribute mask as "*",
      // and the attribute filter shows its assembly mask as "*".
      Assert.That(filters.Select(f => (f.Kind, f.AssemblyMask, f.AttributeClassMask)),
        Is.EquivalentTo(new[] {(FilterKind.Exclude, "Tests*", "*"), (FilterKind.ExcludeByAttribute, "*", "*Generated*")}));

      using (var lifetime = new LifetimeDefinition())
      {
        // The shell has no solution: a new filter is global.
        var editor = new FiltersEditorPresenter(lifetime.Lifetime, filters, manager.GetAvailableScopes().Contains(FilterScope.Solution), null, new HelpSystem());
        // Stands in for the details dialog: it fills in the new filter, saves it and returns true
        // as if accepted, so AddFilter appends it to filters, the list the editor was given.
        editor.ShowFilterDetailsEditor = (details, application) =>
        {
          details.Kind = FilterKind.Include;
          details.ClassMask = "My.*";
          details.SaveFilter.Execute(null);
          return true;
        };
        editor.AddFilter.Execute(null);
        // Disabling rather than deleting: the saved exclude filter must keep IsEnabled false.
        filters.Single(f => f.Kind == FilterKind.Exclude).IsEnabled = false;
        editor.ConfirmFilterDeleting = filter => true;
        filters.Single(f => f.Kind == FilterKind.ExcludeByAttribute).IsSelected = true;
        // Deletion needs the confirmation delegate to say yes and the filter to be selected; this
        // removes the only attribute filter, so the saved attribute set ends empty.
        editor.DeleteSelectedFilter.Execute(null);

        // Accepted while the dialog is shown. A filter of a scope that is not available is not saved.
        filters.Add(new FilterPresenter(new CoverageFilter("Solution*", "*", "*", "*", true), FilterKind.Include, FilterScope.Solution));
        WriteFilters(routine, filters);
      }

      // A second manager over the same store sees only what was persisted, not the first manager's
      // state.
      var saved = new FilterSettingsManager(store);
      Assert.That(saved.TryGetCoverageFiltersForScope(FilterScope.Global, out var coverageFilters), Is.True);
      Assert.That(coverageFilters.IncludeFilters.Select(f => (f.ModuleMask, f.ClassMask, f.FunctionMask, f.IsEnabled)), Is.EqualTo(new[] {("*", "My.*", "*", true)}));
      Assert.That(coverageFilters.ExcludeFilters.Select(f => (f.ModuleMask, f.IsEnabled)), Is.EqualTo(new[] {("Tests*", false)}));
      Assert.That(saved.TryGetAttributeFiltersForScope(FilterScope.Global, out var attributeFilters), Is.True);
      Assert.That(attributeFilters.ExcludeFilters, Is.Empty);
      // The solution-scoped filter added before writing never reaches the store.
      Assert.That(saved.TryGetCoverageFiltersForScope(FilterScope.Solution, out _), Is.False);
    }

    [Test]
    public void FilteringOptionsPageKeepsTheExcludedFileMasksInTheSettings()
    {
      var store = new SettingsStore();
      var context = new OptionsSettingsSmartContext(store);
      context.SetIndexedValue(context.Schema.GetIndexedEntry((FilteringSettings s) => s.FileMasksToExclude), "*.Designer.cs", true);
      var routine = new EditFiltersRoutine(new FilterSettingsManager(store), new UIApplication(), new HelpSystem());
      using (var lifetime = new LifetimeDefinition())
      {
        // The page builds its option controls from the context; Single requires exactly one string
        // collection editor, the one for the excluded file masks.
        var page = new FilteringOptionsPageBase(lifetime.Lifetime, context, routine, null);
        var masks = page.Options.OfType<StringCollectionEditViewModel>().Single();
        Assert.That(masks.Items.Select(item => item.PresentableName), Is.EqualTo(new[] {"*.Designer.cs"}));

        masks.AddItem("*.g.cs");
        masks.Items.RemoveAt(0);
        // Edits in the view model go straight to the context: after adding "*.g.cs" and removing
        // the seeded mask at index 0, only the new mask remains.
        Assert.That(context.EnumEntryIndices((FilteringSettings s) => s.FileMasksToExclude), Is.EqualTo(new[] {"*.g.cs"}));
      }
    }
  }
}
