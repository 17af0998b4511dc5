// Stand-in for the platform's binding of a model of the UI automation to a protocol of this process (the protocol's
// other side is the IDE's UI, not rebuilt): the model is bound while the lifetime lasts; its extensions, which the other
// side sets, are none here.
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.IDE.UI.Extensions
{
  public static class BeControlProtocolExtensions
  {
    public static void BindToLocalProtocol(this BeControl control, Lifetime lifetime, IShellLocks locks)
    {
      control.IsBound = true;
      lifetime.OnTermination(() => control.IsBound = false);
    }

    /// <summary>The control's extension of the type; the fallback when it has none.</summary>
    public static T GetSafeExtended<T>(this BeControl control, T fallback) => fallback;
  }
}
