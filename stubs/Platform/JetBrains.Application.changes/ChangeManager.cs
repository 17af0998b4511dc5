// Stand-in for the platform's change manager: each change that a provider reports is fired to the Changed2 handlers.
using JetBrains.DataFlow;

namespace JetBrains.Application.changes
{
  public class ChangeManager
  {
    public ISignal<ChangeEventArgs> Changed2 { get; } = new Signal<ChangeEventArgs>();

    public void OnProviderChanged(IChangeProvider provider, object change)
    {
      var map = new ChangeMap();
      map.Add(provider, change);
      Changed2.Fire(new ChangeEventArgs(map));
    }
  }
}
