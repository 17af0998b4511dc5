/*
 * Overrides the startup of the application-active tracker so that, in tests, tracking is switched
 * off instead of relying on window hooks.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Components;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.TestFramework.UI.Components
{
  [ShellComponent]
  public class TestImplIsApplicationActiveStateTracker : IsApplicationActiveState
  {
    public TestImplIsApplicationActiveStateTracker([NotNull] Lifetime lifetimeComponent, IWindowsHookManager windowsHookManager) : base(lifetimeComponent, windowsHookManager)
    {
    }

    /// <summary>
    /// Sets IsEnabled to false under the component lifetime and does not call the base Init.
    /// </summary>
    protected override void Init()
    {
      IsEnabled.SetValue(myLifetimeComponent, false);
    }
  }
}
