/*
 * Wires a filters editor presenter into this window when it becomes the window's content. The
 * presenter gets callbacks for confirming deletes and showing a filter's details, and setting its
 * DialogResult closes the window. Double clicks and selection changes in the filter tree are
 * routed back to the presenter. A filter's details are edited in a modal child window that closes
 * when the details presenter sets its own result.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Views
{
  /// <summary>
  /// The dialog of the coverage filters: its content is the filters editor's presenter. A filter's details are edited
  /// in a window of their own; the dialog closes when the presenter's result is set, or when it is cancelled.
  /// </summary>
  public partial class FiltersEditorDialog : Window
  {
    public FiltersEditorDialog()
    {
      InitializeComponent();
    }

    protected override void OnContentChanged(object oldContent, object newContent)
    {
      base.OnContentChanged(oldContent, newContent);
      // Content that is not a filters editor presenter is left unwired.
      if (!(newContent is IFiltersEditorPresenter presenter))
        return;

      presenter.ConfirmFilterDeleting = filter =>
        JetBrains.Util.MessageBox.ShowYesNo("Delete the filter?", Title);
      presenter.ShowFilterDetailsEditor = (details, uiApplication) => ShowDetails(details);
      presenter.PropertyChanged += (sender, args) =>
      {
        // A null result is ignored, so only a set result closes the dialog; setting
        // Window.DialogResult closes a window shown with ShowDialog.
        if (args.PropertyName == nameof(IFiltersEditorPresenter.DialogResult) && presenter.DialogResult != null)
          DialogResult = presenter.DialogResult;
      };
      // The selected filter's item raises its editing on a double click.
      AddHandler(TreeViewItem.MouseDoubleClickEvent, new RoutedEventHandler((sender, args) =>
      {
        // Acts only when the clicked element's DataContext is a FilterPresenter and the command
        // can run.
        if ((args.OriginalSource as FrameworkElement)?.DataContext is FilterPresenter && presenter.EditSelectedFilter.CanExecute(null))
          presenter.EditSelectedFilter.Execute(null);
      }));
      AddHandler(TreeView.SelectedItemChangedEvent, new RoutedPropertyChangedEventHandler<object>((sender, args) =>
      {
        if (args.NewValue is FilterPresenter filter)
          filter.IsSelected = true;
      }));
    }

    private bool ShowDetails(IFilterDetailsEditorPresenter details)
    {
      var window = new Window
      {
        Title = details.IsNewFilter ? "New Coverage Filter" : "Edit Coverage Filter",
        Owner = this,
        Width = 420,
        SizeToContent = SizeToContent.Height,
        WindowStartupLocation = WindowStartupLocation.CenterOwner,
        ShowInTaskbar = false,
        Icon = Icon,
        Content = details,
        ContentTemplate = (DataTemplate) FindResource("FilterDetails")
      };
      // Copies the details presenter's result to the child window, which closes it.
      PropertyChangedEventHandler closeOnResult = (sender, args) =>
      {
        if (args.PropertyName == nameof(IFilterDetailsEditorPresenter.DialogResult) && details.DialogResult != null)
          window.DialogResult = details.DialogResult;
      };
      details.PropertyChanged += closeOnResult;
      try
      {
        // True only for an accepted result; false, or null (for example after the close button),
        // counts as not accepted.
        return window.ShowDialog() == true;
      }
      finally
      {
        // Removed in finally, so the presenter keeps no handler for the closed window, even if
        // ShowDialog throws.
        details.PropertyChanged -= closeOnResult;
      }
    }
  }
}
