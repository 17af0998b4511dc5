// Stand-in for the language engine's bulb near the caret (an engine, not rebuilt): its hint's view model, shown on
// demand, and the bulb menu run from it (the menu is the engine's: running it here only marks it run).
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  public class BulbIndicator
  {
    public BulbIndicator(BulbIndicatorContext context, IntentionsBulbItems items, LifetimeDefinition lifetimeDefinition, IActionManager actionManager,
      IShellLocks locks, ITheming theming, IWindowsHookManager hooks, IMainWindow mainWindow, BulbMenuComponent bulbMenuComponent)
    {
      Items = items;
      ViewModel = new PopupIndicatorViewModel(lifetimeDefinition, context, "Actions", null, () => RunCount++);
    }

    public IntentionsBulbItems Items { get; }

    public PopupIndicatorViewModel ViewModel { get; }

    public bool IsShown { get; private set; }

    /// <summary>How many times the bulb menu was run.</summary>
    public int RunCount { get; private set; }

    public void ShowIndicator() => IsShown = true;

    public void Run(bool justShown, IDataContext context) => ViewModel.Execute();
  }
}
