/*
 * Lets the user edit coverage and attribute filters for all available scopes in one modal dialog.
 * EditFilters reads each scope's settings into a single flat list of FilterPresenter objects. It
 * hands that list to a FiltersEditorPresenter shown in a FiltersEditorDialog. Only when the dialog
 * returns true does it write the same list back scope by scope, replacing the stored sets. The
 * settings manager is both source and target, and the read and the write both walk
 * GetAvailableScopes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Views;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.Lifetimes;
using JetBrains.UI.CrossFramework;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Application.UI.Windows;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Actions
{
  [ShellComponent]
  public class EditFiltersRoutine
  {
    private readonly IFilterSettingsManager myFilterSettingsManager;
    private readonly IUIApplication myUIApplication;
    private readonly HelpSystem myHelpSystem;

    public EditFiltersRoutine([NotNull] IFilterSettingsManager filterSettingsManager, [NotNull] IUIApplication uiApplication, [NotNull] HelpSystem helpSystem)
    {
      // Each dependency is checked eagerly, so a missing one fails at construction rather than
      // when the dialog opens.
      myFilterSettingsManager = filterSettingsManager ?? throw new ArgumentNullException(nameof(filterSettingsManager));
      myUIApplication = uiApplication ?? throw new ArgumentNullException(nameof(uiApplication));
      myHelpSystem =  helpSystem ?? throw new ArgumentNullException(nameof(helpSystem));
    }

    /// <summary>
    /// Builds one presenter per stored filter. The order is by scope, and within a scope: include
    /// filters, then exclude filters, then attribute filters. A scope whose Try call fails adds
    /// nothing for that kind of filter.
    /// </summary>
    private ICollection<FilterPresenter> GetFilterPresentersBySettings()
    {
      var filterPresenters = new List<FilterPresenter>();

      foreach (var scope in myFilterSettingsManager.GetAvailableScopes())
      {
        if (myFilterSettingsManager.TryGetCoverageFiltersForScope(scope,out var coverageFilterSet))
        {
          filterPresenters.AddRange(
            coverageFilterSet.IncludeFilters.Select(filter => new FilterPresenter(filter, FilterKind.Include, scope)));

          filterPresenters.AddRange(
            coverageFilterSet.ExcludeFilters.Select(filter => new FilterPresenter(filter, FilterKind.Exclude, scope)));
        }

        if (myFilterSettingsManager.TryGetAttributeFiltersForScope(scope,out var attributeFilterSet))
        {
          // Only attribute exclusions are read. The write-back selects them by
          // FilterKind.ExcludeByAttribute, so the kind this constructor assigns decides whether
          // they survive a save.
          filterPresenters.AddRange(
            attributeFilterSet.ExcludeFilters.Select(filter => new FilterPresenter(filter, scope)));
        }
      }

      return filterPresenters;
    }

    private void UpdateSettingsByFilterPresenters(IEnumerable<FilterPresenter> presenters)
    {
      // Materialised once because the list is filtered again for every scope.
      var filterPresenters = presenters.ToList();

      // Both sets are rewritten for every available scope, so a scope with no presenters ends up
      // with empty sets. Presenters whose Scope is not among the available scopes are not written
      // anywhere.
      foreach (var scope in myFilterSettingsManager.GetAvailableScopes())
      {
        var scopeFilterPresenters = filterPresenters.Where(f => f.Scope == scope).ToList();

        var includeFilters = scopeFilterPresenters
          .Where(f => f.Kind == FilterKind.Include)
          .Select(GetCoverageFilterByFilterPresenter);

        var excludeFilters = scopeFilterPresenters
          .Where(f => f.Kind == FilterKind.Exclude)
          .Select(GetCoverageFilterByFilterPresenter);

        myFilterSettingsManager.SetCoverageFiltersForScope(scope, new CoverageFilterSet(includeFilters, excludeFilters));

        var excludeAttributeFilters = scopeFilterPresenters
          .Where(f => f.Kind == FilterKind.ExcludeByAttribute)
          .Select(GetAttributeFilterByFilterPresenter);

        myFilterSettingsManager.SetAttributeFiltersForScope(scope, new AttributeFilterSet(excludeAttributeFilters));
      }
    }

    private static AttributeFilter GetAttributeFilterByFilterPresenter(IFilterPresenter presenter)
    {
      return new AttributeFilter(presenter.AttributeClassMask, presenter.IsEnabled);
    }

    private static CoverageFilter GetCoverageFilterByFilterPresenter(IFilterPresenter presenter)
    {
      // The second mask is fixed to "*"; the remaining masks and the enabled flag come from the
      // presenter.
      return new CoverageFilter(presenter.AssemblyMask, "*", presenter.ClassMask, presenter.FunctionMask,
                                presenter.IsEnabled);
    }

    public void EditFilters()
    {
      var dialog = new FiltersEditorDialog
      {
        Icon = myUIApplication.WindowBranding.WindowIcon.Value.ToAvalonImageSource()
      };

      // Lifetime.Using terminates the lifetime when the lambda returns. Anything the editor
      // presenter registered on it therefore ends after the dialog has closed and the settings are
      // saved.
      Lifetime.Using(lifetime =>
      {
        var filterPresenters = GetFilterPresentersBySettings();

        var filtersEditorPresenter =
          new FiltersEditorPresenter(lifetime,
                                     filterPresenters,
                                     myFilterSettingsManager.GetAvailableScopes().Contains(
                                       FilterScope.Solution),
                                     myUIApplication, myHelpSystem);

        dialog.Content = filtersEditorPresenter;

        var res = ShellWindowUtil.ShowDialog(dialog, IMainWindowEx.TryGetActiveWindow(myUIApplication.MainWindow));

        // Anything but an explicit true leaves the settings untouched.
        if (res == null || res != true)
          return;

        // Reads the same collection instance that was handed to the editor presenter, so what gets
        // saved is whatever that collection holds after the dialog closes.
        UpdateSettingsByFilterPresenters(filterPresenters);
      });
    }
  }
}
