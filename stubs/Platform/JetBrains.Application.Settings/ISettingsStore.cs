// Stand-in for the platform's settings store.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Settings
{
  public interface ISettingsStore
  {
    IContextBoundSettingsStore BindToContextTransient(ContextRange contextRange);

    /// <summary>The store bound to the context, whose values can be followed while the lifetime lives.</summary>
    IContextBoundSettingsStoreLive BindToContextLive(Lifetime lifetime, ContextRange contextRange);

    /// <summary>Fired after each change of a setting or of the instances of an indexed key.</summary>
    ISignal<SettingsStoreChangeArgs> Changed { get; }

    /// <summary>The descriptions of the settings keys and entries.</summary>
    SettingsSchema Schema { get; }
  }
}
