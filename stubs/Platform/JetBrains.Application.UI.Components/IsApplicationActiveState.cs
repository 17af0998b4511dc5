// Stand-in for the IDE's tracker of whether the application is the active one (a host, not rebuilt): Init starts the
// tracking, which is on here without windows to watch.
using JetBrains.Application.Interop.NativeHook;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Components
{
  public class IsApplicationActiveState : IIsApplicationActiveState
  {
    protected readonly Lifetime myLifetimeComponent;

    public IsApplicationActiveState(Lifetime lifetimeComponent, IWindowsHookManager windowsHookManager)
    {
      myLifetimeComponent = lifetimeComponent;
      IsEnabled = new Property<bool>(lifetimeComponent, "IsApplicationActiveState.IsEnabled");
      Init();
    }

    public IProperty<bool> IsEnabled { get; }

    protected virtual void Init() => IsEnabled.SetValue(myLifetimeComponent, true);
  }
}
