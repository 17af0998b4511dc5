/*
 * Bindable model of the dialog that lists all filters, with add, edit, delete and save commands, a
 * nullable dialog result and the grouped filter list.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using JetBrains.Application.UI.Components;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface
{
  public interface IFiltersEditorPresenter : INotifyPropertyChanged
  {
    ICommand AddFilter { get; }
    ICommand EditSelectedFilter { get; }
    ICommand DeleteSelectedFilter { get; }
    ICommand SaveFilters { get; }
    bool? DialogResult { get; }

    IGroupedFiltersListPresenter GroupedFiltersList { get; }

    /// <summary>
    /// These two are write-only, so the host supplies the delete confirmation and details editor
    /// callbacks, and each answers with a bool.
    /// </summary>
    Func<IFilterPresenter, bool> ConfirmFilterDeleting { set; }
    Func<IFilterDetailsEditorPresenter, IUIApplication, bool> ShowFilterDetailsEditor { set; }
  }
}
