// Stand-in for the language engine's notifier of the caches being built (an engine, not rebuilt): active while the
// caches' first building runs, with the header, description and progress that the engine sets through its ownership
// cookie; the waiting for the caches is the UI's.
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public abstract class PsiCacheNotifier
  {
    private readonly IPsiCachesState myCachesState;

    protected PsiCacheNotifier(Lifetime lifetime, ISolution solution, IPsiCachesState cachesState, IPsiFiles psiFiles)
    {
      Lifetime = lifetime;
      myCachesState = cachesState;
      Locks = solution.GetComponent<IShellLocks>();
      IsActive = new Property<bool>(lifetime, "PsiCacheNotifier.IsActive").EnsureReadonly(ExternalOwnershipCookie);
      Header = new Property<string>(lifetime, "PsiCacheNotifier.Header", string.Empty).EnsureReadonly(ExternalOwnershipCookie);
      Description = new Property<string>(lifetime, "PsiCacheNotifier.Description", string.Empty).EnsureReadonly(ExternalOwnershipCookie);
      Progress = new Property<double>(lifetime, "PsiCacheNotifier.Progress", 0.0).EnsureReadonly(ExternalOwnershipCookie);
      IsActive.SetValue(!cachesState.IsInitialUpdateFinished.Value, ExternalOwnershipCookie);
      cachesState.IsInitialUpdateFinished.Change.Advise(lifetime, finished => IsActive.SetValue(!finished, ExternalOwnershipCookie));
    }

    /// <summary>The right to set the notifier's properties: the engine's, which reports the caches' building.</summary>
    public StandardPreconditions.ReadonlyToken ExternalOwnershipCookie { get; } = new StandardPreconditions.ReadonlyToken("PsiCacheNotifier");

    public Lifetime Lifetime { get; }

    public IShellLocks Locks { get; }

    public IProperty<bool> IsActive { get; }

    public IProperty<string> Header { get; }

    public IProperty<string> Description { get; }

    public IProperty<double> Progress { get; }

    public bool CachesAreReady => myCachesState.IsInitialUpdateFinished.Value;

    /// <summary>Waits until the caches are ready, as the UI shows it; false when the user cancels.</summary>
    public abstract bool WaitForCaches(string callerName, string cancelButtonContent);
  }
}
