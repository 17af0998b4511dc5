// Stand-in for the project model's storage of the data that MSBuild keeps beside the projects: a change that comes in is
// told on Changed, on the main thread (queued there when it comes from elsewhere).
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.ProjectModel.ExtraData
{
  public class MsBuildDataStorage
  {
    private readonly Lifetime myLifetime;
    private readonly IShellLocks myLocks;

    public MsBuildDataStorage(Lifetime lifetime, IShellLocks locks, ILogger logger)
    {
      myLifetime = lifetime;
      myLocks = locks;
      Changed = new SimpleSignal(lifetime, "MsBuildDataStorage.Changed");
    }

    public SimpleSignal Changed { get; }

    /// <summary>A change has come in: it is told on the main thread.</summary>
    protected virtual void FireChangedIncoming() => myLocks.ExecuteOrQueue(myLifetime, "MsBuildDataStorage.Changed", FireChangedEvent);

    protected void FireChangedEvent() => Changed.Fire();
  }
}
