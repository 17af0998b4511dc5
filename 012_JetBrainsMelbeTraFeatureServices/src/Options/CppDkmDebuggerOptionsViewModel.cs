/*
 * Holds the settings storage that the options view reads and edits; the view takes the storage
 * from here in its constructor and uses nothing else from it.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Controls.TreeListView;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options
{
  public class CppDkmDebuggerOptionsViewModel : ObservableObject, IAutomation
  {
    public CppDkmDebuggerOptionsViewModel([NotNull] ICppDkmDebuggerSettingsStorage storage)
    {
      Storage = storage;
    }

    [NotNull]
    public ICppDkmDebuggerSettingsStorage Storage { get; }
  }
}
