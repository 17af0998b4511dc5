// Stand-in for the platform's lifetime of the content model's current state, which a change of the model would end; the
// stand-ins' content model keeps one state.
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading
{
  public static class ContentModelStateLifetimeEx
  {
    public static Lifetime CurrentStateLifetime(this IShellLocks contentModelLocks) => Lifetime.Eternal;
  }
}
