/*
 * Environment component, limited to IVisualStudioProtocolEnvZone, that supplies an asynchronous
 * parallel lifecycle initialization strategy. The strategy runs on the shared task scheduler
 * through the compose manager at one step below high priority.
 */
using System.Diagnostics;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.BuildScript;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Platform.VisualStudio.Protocol.Env
{
  [ZoneMarker(typeof(IVisualStudioProtocolEnvZone))]
  [EnvironmentComponent]
  internal class VsInitializationStrategyProvider : InitializationStrategyProvider
  {
    public VsInitializationStrategyProvider(IThreading threading, IAsyncComposeManager asyncComposeManager)
      : base(threading, asyncComposeManager)
    {
    }

    public override IInitializationStrategy InitializationStrategy(Lifetime lifetime)
    {
      // Debug.Assert runs only in debug builds. There it checks that High - 1 equals Normal, so a
      // change in TaskPriority values surfaces here.
      Debug.Assert(TaskPriority.High - 1 == TaskPriority.Normal);
      return new AsyncParallelLifecycleInitializationStrategy(lifetime, Threading.Tasks, AsyncComposeManager, TaskPriority.High - 1);
    }
  }
}
