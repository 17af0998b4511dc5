/*
 * Wraps one stored step-into filter for a list row, identified by its GuidIndex. Only the enabled
 * flag can be changed here. Toggling it builds a new filter with the same name and pattern, writes
 * it straight to storage under the same index, and then raises a property change for the binding.
 */
#nullable enable
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Controls.TreeListView;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options
{
  public class CppStepIntoFilterItemViewModel : ObservableObject
  {
    [JetBrains.Annotations.NotNull] private readonly ICppDkmDebuggerSettingsStorage myStorage;
    /// <summary>
    /// Replaced as a whole on each change rather than modified in place.
    /// </summary>
    [CanBeNull] private CppStepIntoFilter myFilter;

    public CppStepIntoFilterItemViewModel(
      [JetBrains.Annotations.NotNull] ICppDkmDebuggerSettingsStorage storage,
      GuidIndex index,
      [JetBrains.Annotations.NotNull] CppStepIntoFilter filter)
    {
      myStorage = storage;
      Index = index;
      myFilter = filter;
    }

    public GuidIndex Index { get; }

    [NotNull]
    public CppStepIntoFilter Filter
    {
      get => myFilter;
      // Each assignment is persisted to storage at once, under Index.
      private set
      {
        myFilter = value;
        myStorage.SetStepIntoFilter(Index, Filter);
      }
    }

    public bool IsEnabled
    {
      get => Filter.IsEnabled;
      set
      {
        // Returning early on an unchanged value avoids a storage write and a redundant change
        // notification.
        if (Filter.IsEnabled == value)
          return;
        Filter = new CppStepIntoFilter(value, Name, Pattern);
        OnPropertyChanged(nameof(IsEnabled));
      }
    }

    [NotNull]
    public string Name => Filter.Name;

    [NotNull]
    public string Pattern => Filter.Pattern;
  }
}
