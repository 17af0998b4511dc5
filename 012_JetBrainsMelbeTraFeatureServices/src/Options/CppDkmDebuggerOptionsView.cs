/*
 * Backs the step-filter options page by mirroring the filters held in the view model's settings
 * storage into an observable list and exposing add, duplicate, edit and remove commands to the
 * bound controls. Each command runs its work through the shell locks, shows the filter dialog
 * where needed, writes the result to storage and then rebuilds the whole list through Update. The
 * current selection decides which commands can execute, and the key handler maps Space and Delete
 * onto toggling and removing the selected filter.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options
{
  public partial class CppDkmDebuggerOptionsView : UserControl
  {
    /// <summary>
    /// Resolved from the shell singleton when the control is constructed, so a shell must exist by
    /// then.
    /// </summary>
    private readonly CppStepIntoFilterDialogComponent myDialogComponent =
      Shell.Instance.GetComponent<CppStepIntoFilterDialogComponent>();

    private readonly JetBrains.Application.Threading.IShellLocks myLocks = Shell.Instance.GetComponent<JetBrains.Application.Threading.IShellLocks>();
    private readonly Lifetime myLifetime;
    private readonly ICppDkmDebuggerSettingsStorage myStorage;
    /// <summary>
    /// Backing field for Selected; null means nothing is selected, which disables Duplicate, Edit
    /// and Remove.
    /// </summary>
    private CppStepIntoFilterItemViewModel? mySelected;

    public CppDkmDebuggerOptionsView([NotNull] Lifetime lifetime, [NotNull] CppDkmDebuggerOptionsViewModel viewModel)
    {
      myLifetime = lifetime;
      myStorage = viewModel.Storage;
      Add = new DelegateCommand(OnAdd);
      Duplicate = new DelegateCommand(OnDuplicate, () => Selected != null);
      Edit = new DelegateCommand(OnEdit, () => Selected != null);
      Remove = new DelegateCommand(OnRemove, () => Selected != null);
      Items = new ObservableCollection<CppStepIntoFilterItemViewModel>();

      // Items must exist before Update fills it, and filling happens before InitializeComponent so
      // the list is already populated when the markup loads.
      Update();

      InitializeComponent();
    }

    [NotNull]
    public static string Caption => "Step filters";

    [NotNull]
    public DelegateCommand Add { get; private set; }

    [NotNull]
    public DelegateCommand Duplicate { get; private set; }

    [NotNull]
    public DelegateCommand Edit { get; private set; }

    [NotNull]
    public DelegateCommand Remove { get; private set; }

    [NotNull]
    public static IconId AddIconId => CommonThemedIcons.Create.Id;

    [NotNull]
    public static IconId DuplicateIconId => CommonThemedIcons.Duplicate.Id;

    [NotNull]
    public static IconId EditIconId => CommonThemedIcons.Edit.Id;

    [NotNull]
    public static IconId RemoveIconId => CommonThemedIcons.Remove.Id;

    [NotNull]
    public ObservableCollection<CppStepIntoFilterItemViewModel> Items { get; private set; }

    [CanBeNull]
    public CppStepIntoFilterItemViewModel? Selected
    {
      get => mySelected;
      set
      {
        mySelected = value;
        // Each command's CanExecute reads Selected, so all three are told to re-query after every
        // change.
        Duplicate.RaiseCanExecuteChanged();
        Edit.RaiseCanExecuteChanged();
        Remove.RaiseCanExecuteChanged();
      }
    }

    private void OnAdd()
    {
      // The body runs now or is deferred until the locks are not guarded, bounded by this view's
      // lifetime; a null dialog result stores nothing.
      myLocks.ExecuteOrQueueWhenNotGuarded(myLifetime, "Add step filter",
        () =>
        {
          var newFilter = myDialogComponent.ShowDialog(new CppStepIntoFilter(true, "", ""), true);
          if (newFilter == null) return;

          myStorage.AddStepIntoFilter(newFilter);
          Update();
        });
    }

    private void OnDuplicate()
    {
      myLocks.ExecuteOrQueueWhenNotGuarded(myLifetime, "Duplicate step filter",
        () =>
        {
          // Selected is checked inside the body because a deferred run may happen after the
          // selection has changed.
          if (Selected == null) return;

          // The dialog is told this is a new filter, so the edited copy is appended and the
          // original stays at its index.
          var copyFilter = myDialogComponent.ShowDialog(myStorage.GetStepIntoFilter(Selected.Index), true);
          if (copyFilter == null) return;

          myStorage.AddStepIntoFilter(copyFilter);
          Update();
        });
    }

    private void OnEdit()
    {
      myLocks.ExecuteOrQueueWhenNotGuarded(myLifetime, "Edit step filter",
        () =>
        {
          if (Selected == null) return;

          var editedFilter = myDialogComponent.ShowDialog(myStorage.GetStepIntoFilter(Selected.Index), false);
          if (editedFilter == null) return;

          // Unlike Duplicate, the result is written back at the same index, replacing the filter
          // in place.
          myStorage.SetStepIntoFilter(Selected.Index, editedFilter);
          Update();
        });
    }

    private void OnRemove()
    {
      myLocks.ExecuteOrQueueWhenNotGuarded(myLifetime, "Remove step filter",
        () =>
        {
          if (Selected == null) return;

          myStorage.RemoveStepIntoFilter(Selected.Index);
          Update();
        });
    }

    private void Update()
    {
      // Rebuilt from scratch after every change, so each item's index comes fresh from storage.
      Items.Clear();
      foreach (var pair in myStorage.GetStepIntoFilters())
      {
        Items.Add(new CppStepIntoFilterItemViewModel(myStorage, pair.Key, pair.Value));
      }
    }

    private void OnMouseDoubleClick(object sender, MouseButtonEventArgs args)
    {
      OnEdit();
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs args)
    {
      switch (args.Key)
      {
        case Key.Space:
          // Invert enabled state of CheckBox by Space
          if (Keyboard.FocusedElement is CheckBox) return;

          if (Selected == null) return;
          Selected.IsEnabled = !Selected.IsEnabled;
          break;
        case Key.Delete:
          // Reuses OnRemove, which does nothing when no item is selected.
          OnRemove();
          break;
      }
    }
  }
}
