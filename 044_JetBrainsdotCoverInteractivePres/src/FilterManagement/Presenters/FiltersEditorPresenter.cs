/*
 * Drives the dialog that lists all filters. It wraps the given collection in a CollectionEvents
 * and subscribes to each filter's PropertyChanged for that filter's view lifetime, tracking a
 * single selected filter from IsSelected notifications. The add, edit and delete commands open a
 * FilterDetailsEditorPresenter or ask for confirmation through the ShowFilterDetailsEditor and
 * ConfirmFilterDeleting delegates, which must be assigned before those commands run. Edit and
 * delete can run only while a filter is selected. A GroupedFiltersListPresenter built over the
 * same collection sends its editing requests to the edit command.
 */
namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows.Input;

  using JetBrains.Application.UI.Commands;
  using JetBrains.Application.UI.Components;
  using JetBrains.Application.UI.Help;
  using JetBrains.DataFlow;
  using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
  using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;
  using JetBrains.Lifetimes;

  public class FiltersEditorPresenter : IFiltersEditorPresenter, INotifyPropertyChanged
  {
    private readonly bool mySolutionIsOpened;
    private readonly IUIApplication myUIApplication;
    private readonly HelpSystem myHelpSystem;

    private readonly CollectionEvents<FilterPresenter> myFilters;
    private FilterPresenter mySelectedFilter;

    private readonly DelegateCommand myAddFilter;
    private readonly DelegateCommand myEditSelectedFilter;
    private readonly DelegateCommand myDeleteSelectedFilter;

    private bool? myDialogResult;

    /// <summary>
    /// Defaults for the next added filter. They start as Exclude and Solution and are updated after
    /// every add dialog.
    /// </summary>
    private FilterKind myLastSelectedKind = FilterKind.Exclude;
    private FilterScope myLastSelectedScope = FilterScope.Solution;

    public FiltersEditorPresenter(
      Lifetime lifetime, 
      ICollection<FilterPresenter> filters, 
      bool solutionIsOpened, 
      IUIApplication uiApplication, 
      HelpSystem helpSystem)
    {
      mySolutionIsOpened = solutionIsOpened;
      myUIApplication = uiApplication;
      myHelpSystem = helpSystem;

      myFilters = new CollectionEvents<FilterPresenter>(lifetime, "FiltersEditorPresenter.Filters", filters);
      // Each filter is subscribed under the per-filter lifetime the view provides and is
      // unsubscribed when that lifetime ends, so the selection handler hears only from filters the
      // view is tracking.
      myFilters.View(lifetime,
        (filterLifetime, filter) => filterLifetime.AddBracket(
          () => filter.PropertyChanged += FilterPropertyChangedHandler,
          () => filter.PropertyChanged -= FilterPropertyChangedHandler));

      myAddFilter = new DelegateCommand(AddFilterCommandHandler);
      myEditSelectedFilter = new DelegateCommand(
        EditSelectedFilterCommandHandler, () => mySelectedFilter != null);
      myDeleteSelectedFilter = new DelegateCommand(
        DeleteSelectedFilterCommandHandler, () => mySelectedFilter != null);
      
      var groupedFilterList = new GroupedFiltersListPresenter(lifetime, myFilters);
      // The subscription to the grouped list's editing request is bound to the dialog lifetime and
      // removed when that lifetime ends.
      lifetime.AddBracket(
        () => groupedFilterList.SelectedFilterEditingRequired += FilterEditingRequiredHandler,
        () => groupedFilterList.SelectedFilterEditingRequired -= FilterEditingRequiredHandler);
      GroupedFiltersList = groupedFilterList;
    }

    /// <summary>
    /// Trace: with A selected, the user selects B, and B raises IsSelected. A.IsSelected is then
    /// set to false, which re-enters this handler for A; that nested call sets mySelectedFilter to
    /// null because A is no longer selected. Back in the outer call, mySelectedFilter becomes B.
    /// </summary>
    private void FilterPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
    {
      var filter = sender as FilterPresenter;
      if (filter == null)
        return;
      if (e.PropertyName != "IsSelected")
        return;

      if (mySelectedFilter != null && !ReferenceEquals(mySelectedFilter, filter))
      {
        // that allows only one selected filter in list
        mySelectedFilter.IsSelected = false;
      }

      // Deselecting the current filter clears the selection, which disables edit and delete.
      mySelectedFilter = filter.IsSelected ? filter : null;
      myDeleteSelectedFilter.RaiseCanExecuteChanged();
      myEditSelectedFilter.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Runs editing only when a filter is selected; otherwise the request is ignored.
    /// </summary>
    private void FilterEditingRequiredHandler()
    {
      if (EditSelectedFilter.CanExecute(null))
        EditSelectedFilter.Execute(null);
    }

    private void AddFilterCommandHandler()
    {
      var newFilter = new FilterPresenter(
        myLastSelectedKind,
        mySolutionIsOpened
          ? myLastSelectedScope
          : FilterScope.Global);
      var filterEditor = new FilterDetailsEditorPresenter(newFilter, true, mySolutionIsOpened, myHelpSystem);
      var result = ShowFilterDetailsEditor(filterEditor, myUIApplication);

      // The kind and scope are remembered even when the dialog is cancelled.
      myLastSelectedKind = filterEditor.Kind;
      myLastSelectedScope = filterEditor.Scope;

      // On cancel the new filter is discarded and the collection is not touched.
      if (!result)
        return;

      myFilters.Add(newFilter);
      // The filter is selected after Add, once it is in the collection, so the selection handler
      // makes it current and deselects the previous one.
      newFilter.IsSelected = true;
    }

    private void EditSelectedFilterCommandHandler()
    {
      if (mySelectedFilter == null)
        throw new ApplicationException("Filter not selected");

      var filterEditor = new FilterDetailsEditorPresenter(
        mySelectedFilter, 
        false, 
        mySolutionIsOpened, 
        myHelpSystem);

      // The result is ignored because the details editor writes into mySelectedFilter itself, and
      // only on save.
      ShowFilterDetailsEditor(filterEditor, myUIApplication);
    }

    private void DeleteSelectedFilterCommandHandler()
    {
      if (mySelectedFilter == null)
        throw new ApplicationException("Filter not selected");

      if (!ConfirmFilterDeleting(mySelectedFilter))
        return;

      // Removing a filter raises no IsSelected change, so the selection and the command states are
      // reset here by hand.
      myFilters.Remove(mySelectedFilter);
      mySelectedFilter = null;
      myEditSelectedFilter.RaiseCanExecuteChanged();
      myDeleteSelectedFilter.RaiseCanExecuteChanged();
    }

    public ICommand AddFilter
    {
      get { return myAddFilter; }
    }

    public ICommand EditSelectedFilter
    {
      get { return myEditSelectedFilter; }
    }

    public ICommand DeleteSelectedFilter
    {
      get { return myDeleteSelectedFilter; }
    }

    public ICommand SaveFilters
    {
      // Returns a new command on every read. Running it only sets DialogResult, because the
      // filters have already been edited in place.
      get { return new DelegateCommand(() => DialogResult = true); }
    }

    public bool? DialogResult
    {
      get { return myDialogResult; }
      private set
      {
        myDialogResult = value;
        OnPropertyChanged("DialogResult");
      }
    }

    public IGroupedFiltersListPresenter GroupedFiltersList { get; private set; }

    /// <summary>
    /// Must be assigned before the delete command runs; invoking it while null throws
    /// NullReferenceException. The same applies to ShowFilterDetailsEditor for add and edit.
    /// </summary>
    public Func<IFilterPresenter, bool> ConfirmFilterDeleting { private get; set; }

    public Func<IFilterDetailsEditorPresenter, IUIApplication, bool> ShowFilterDetailsEditor { private get; set; }

    #region INotifyPropertyChanged implementation

    public event PropertyChangedEventHandler PropertyChanged;
    private void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
  }
}
