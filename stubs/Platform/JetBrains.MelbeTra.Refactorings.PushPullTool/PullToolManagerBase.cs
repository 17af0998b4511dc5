// Stand-in for the refactoring engine's manager of its pull tool's sessions (the engine is not rebuilt): the sessions a
// pull has started, shown by the UI's manager while the lifetime lasts, and the factories of the fixes it offers.
using System.Collections.Generic;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Refactorings.PushPullTool.Fixes;

namespace JetBrains.MelbeTra.Refactorings.PushPullTool
{
  public abstract class PullToolManagerBase
  {
    protected readonly Lifetime myLifetime;
    protected readonly List<PullToolSession> myCurrentSessions = new List<PullToolSession>();

    protected PullToolManagerBase(Lifetime lifetime, IEnumerable<FixFactory> allFactories)
    {
      myLifetime = lifetime;
    }

    /// <summary>Shows the sessions started; the session given is the one the pull began with.</summary>
    public abstract void Show(PullToolSession extSession);

    /// <summary>Ends the sessions and closes what shows them.</summary>
    public abstract void TerminateSession();
  }
}
