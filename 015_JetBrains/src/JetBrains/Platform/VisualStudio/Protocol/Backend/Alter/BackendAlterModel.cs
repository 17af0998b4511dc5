using JetBrains.Application;
using JetBrains.Application.Alter;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Protocol.Zones;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Alter
{
  /// <summary>
  /// Provides a shell-level model bound through the rd shell, created with automatic read-lock
  /// instantiation and only in the alter zone. It exposes the backend revision and two signals that
  /// carry committed alter runnables.
  /// </summary>
  [ShellComponent(Instantiation.ReadLockAutomatic)]
  [RdExt]
  [ZoneMarker(typeof(IVisualStudioAlterZone))]
  public class BackendAlterModel : RdExtReflectionBindableBase
  {
    public IViewableProperty<AlterRevisionId> BackendRevision { get; }

    /// <summary>
    /// The guard attribute marks both signals as needing read access.
    /// </summary>
    [Guard(Rgc.NeedsRead)]
    public ISignal<IAlterRunnable> OnCommitted { get; }

    [Guard(Rgc.NeedsRead)]
    public ISignal<IAlterRunnable> AfterCommited { get; }

    public BackendAlterModel(Lifetime lifetime, RdShell rd)
    {
      // Binding has to run first: these get-only properties have no initializers here, so
      // BackendRevision would still be null before InitBind, and the revision is then set to
      // Initial.
      rd.InitBind(this, lifetime);

      BackendRevision.Value = AlterRevisionId.Initial;
    }
  }

}
