/*
 * Root dependency scope of the server. The constructor registers shared services, many of them as
 * singletons tied to the given lifetime, except ProfilingLauncher, which lives on
 * profilingLifetime. Each time a ProfilingSessionCoreModel is added to the registered list, a
 * ProfilingSessionScope is built and stored by the session's process id. DotMemoryUnitService
 * receives CreateEvaluator as a factory. That factory turns a stored session into a test scope,
 * records the scope's snapshot consumer in a dictionary shared through the builder, and returns an
 * evaluator. A session scope for a process id must exist before an evaluator is requested for it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Armature;
using Armature.Core;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Common.Util;
using JetBrains.Common.Util.Tasks;
using JetBrains.Common.Util.Tasks.Impl;
using JetBrains.DataFlow;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Core.Foundation;
using JetBrains.dotMemory.Core.Foundation.Impl;
using JetBrains.dotMemory.Core.Settings;
using JetBrains.dotMemory.Core.Tasks;
using JetBrains.dotMemory.Dal;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Dal.Interface.Conversion.Independent;
using JetBrains.dotMemory.Dal.Interface.Workspace;
using JetBrains.dotMemory.Dal.Workspace;
using JetBrains.dotMemory.Assembler;
using JetBrains.dotMemory.Shellless.Workspace.Impl;
using JetBrains.dotMemoryUnit.Interop.Console;
using JetBrains.dotMemoryUnit.Interop.Interface;
using JetBrains.dotMemoryUnit.Server.Model;
using JetBrains.dotMemoryUnit.Server.Model.Interface;
using JetBrains.Lifetimes;
using JetBrains.Profiler;
using JetBrains.Profiler.Windows.Impl;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server.Assembler
{
  public class ShellScope : StandardFactory
  {
    private readonly Lifetime myLifetime;
    private readonly Dictionary<int, ProfilingSessionScope> myProfilingSessions;
    private readonly Dictionary<int, ISnapshotConsumer> mySnapshotConsumers;
    private readonly string mySessionName;

    public ShellScope([NotNull] IThreading mainThread, [NotNull] IDotMemoryUnitOptions options, [NotNull] Lifetime lifetime, [NotNull] Lifetime profilingLifetime)
      : base("ShellScope")
    {
      if (mainThread == null)
        throw new ArgumentNullException("mainThread");
      if (options == null)
        throw new ArgumentNullException("options");

      myLifetime = lifetime;

      Builder.Treat<ISessionNameGenerator>().AsCreated<SessionNameGenerator>().AsSingleton(lifetime);
      // The session name is generated once here and reused by every ProfilingSessionScope created
      // later.
      mySessionName = this.Create<ISessionNameGenerator>().GenerateTestSessionName();

      Builder.Treat<IThreading>().AsInstance(mainThread);

      Builder.Treat<FileSystemPath>("SnapshotsTempDirectory").AsInstance(options.SnapshotsTempDir);
      Builder.Treat<FileSystemPath>("SaveWorkspaceDirectory").AsInstance(options.WorkspaceDir);
      RegisterTaskScheduler(lifetime, Builder);
      Builder.Treat<IHostManager>().AsInstance(new WindowsHostManager(lifetime, mainThread));

      Builder.Treat<ISettingsFactory>().AsCreated<SettingsFactory>().AsSingleton(lifetime);
      Builder.Treat<IWorkspaceExporter>().AsCreated<ZippedJsonWorkspaceProcessor>()
        .UsingParameters(true).AsSingleton(lifetime);
      Builder.Treat<IWorkspaceFileNameGenerator>().AsCreated<TimestampedWorkspaceFileNameGenerator>();
      // When auto cleanup is enabled, the sweeper is built with a five-day TimeSpan; otherwise the
      // no-cleanup variant is registered.
      if (options.IsAutoCleanupDisabled)
        Builder.Treat<ITestSessionsWorkspaceSweeper>().AsCreated<NoCleanupTestSessionsWorkspaceSweeper>();
      else
        Builder.Treat<ITestSessionsWorkspaceSweeper>().AsCreated<TestSessionsWorkspaceSweeper>()
          .UsingParameters(TimeSpan.FromDays(5)).AsSingleton(lifetime);

      Builder.Treat<ISnapshotDiskManager>().AsCreated<SnapshotDiskManager>();

      Builder.Treat<IOutputReport>().AsCreated<OutputReport>().UsingParameters(ForParameter.OfType<FileSystemPath>().UseValue(options.OutputFile)).AsSingleton(lifetime);

      Builder.Treat<IPriorityTaskScheduler>().AsInstance(new PriorityTaskScheduler());
      // TimedReferenceService is given a two-second TimeSpan.
      Builder.Treat<ITimedReferenceService>().AsCreated<TimedReferenceService>()
        .UsingParameters(ForParameter.OfType<TimeSpan>().UseValue(TimeSpan.FromSeconds(2)))
        .AsSingleton(lifetime);
      
      Builder.Treat<DotMemoryUnitService>()
        .AsIs()
        .UsingParameters(new Func<int, Lifetime, IEvaluator>(CreateEvaluator))
        .AsSingleton(lifetime);

      Builder.Treat<ProfilingLauncher>().AsIs().AsSingleton(profilingLifetime);
      
      // Each ProfilingSessionScope adds its converted-snapshot signal to this single instance.
      var testSnapshotDoneCollection = new ListEvents<ISignal<SnapshotInfo>>(lifetime, "SnapshotDoneSignalCollection");
      Builder.Treat<ListEvents<ISignal<SnapshotInfo>>>().AsInstance(testSnapshotDoneCollection);

      mySnapshotConsumers = new Dictionary<int, ISnapshotConsumer>();
      // The dictionary is registered as an instance, so components resolved from this scope or its
      // child scopes see the same dictionary that CreateEvaluator fills.
      Builder.Treat<Dictionary<int, ISnapshotConsumer>>().AsInstance(mySnapshotConsumers);

      myProfilingSessions = new Dictionary<int, ProfilingSessionScope>();

      // This runs before the final Create, so the model list and its Add subscription already
      // exist when ChildProcessSnapshotService is built.
      SetupProfilingSessionSubScope(lifetime);
      
      Builder.Treat<ChildProcessSnapshotService>().AsIs().AsSingleton(lifetime);
      this.Create<ChildProcessSnapshotService>();
    }

    private void SetupProfilingSessionSubScope(Lifetime lifetime)
    {
      // The list itself lives on the eternal lifetime, but the Add subscription is bound to
      // lifetime, so models added after lifetime ends create no scope.
      var profilingSessionCoreModelList = new ListEvents<ProfilingSessionCoreModel>(Lifetime.Eternal, "ProfilingSessionCoreModelList");
      Builder.Treat<ListEvents<ProfilingSessionCoreModel>>().AsInstance(profilingSessionCoreModelList);
      profilingSessionCoreModelList.AddRemove.Advise_Add(lifetime, arg => { CreateProfilingSessionScopeFactory(arg.Value); });
    }

    private void CreateProfilingSessionScopeFactory(ProfilingSessionCoreModel profilingSessionCoreModel)
    {
      var profilingSessionScope = new ProfilingSessionScope(mySessionName,
        profilingSessionCoreModel, Builder, myLifetime.CreateSubLifetime(nameof(ProfilingSessionScope)));
      // The indexer replaces any earlier scope stored for the same process id.
      myProfilingSessions[profilingSessionCoreModel.ProfilingSessionDescriptor.ProcessId] = profilingSessionScope;
    }

    private IEvaluator CreateEvaluator(int processId, Lifetime lifetime)
    {
      // The indexer throws KeyNotFoundException if no session scope was created for processId.
      var scope = myProfilingSessions[processId].CreateTestScope(lifetime);
      lock (mySnapshotConsumers)
      {
        mySnapshotConsumers[processId] = scope.Create<ISnapshotConsumer>();
      }

      return scope.Create<IEvaluator>(lifetime);
    }

    private static void RegisterTaskScheduler(Lifetime lifetime, Builder builder)
    {
      var taskSchedulerLifetime = new AsyncLifetime(lifetime, $"{nameof(ShellScope)}.TaskScheduler");
      // Initialize has to run first, because the next line registers BackgroundTaskGroup.Current
      // as it stands after initialization.
      BackgroundTaskGroup.Initialize(taskSchedulerLifetime, InstantTaskScheduler.Instance);
      builder.Treat<IBackgroundTaskGroup>().AsInstance(BackgroundTaskGroup.Current);
    }
  }
}
