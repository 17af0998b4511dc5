/*
 * Wires the container for a profiling test session and creates a scope for each snapshot it is
 * asked about. The constructor registers an evaluator, a workspace builder and workspace folder
 * paths, then immediately builds the workspace builder and adds the session to it. Directories
 * reach the evaluator and the workspace builder through the token names in InjectionToken.
 * CreateSnapshotScopeFactory puts each snapshot scope on its own sub-lifetime of the session
 * lifetime and tracks it in SnapshotScopesList.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Common.Util;
using JetBrains.Common.Util.DataPipes;
using JetBrains.dotMemory.Assembler;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Core.Structure;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Dal.Interface.Workspace.Structure;
using JetBrains.dotMemory.Shellless.Workspace;
using JetBrains.dotMemory.Shellless.Workspace.Impl;
using JetBrains.Lifetimes;

using Armature;
using Armature.Core;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server.Assembler
{
  /// <summary>
  /// Token names for injected directories: TestScope uses them for the evaluator's
  /// workspaceDirectory parameter and for the workspace builder's FileSystemPath parameter.
  /// </summary>
  public static class InjectionToken
  {
    public const string SnapshotsTempDirectory = "SnapshotsTempDirectory";
    public const string SaveWorkspaceDirectory = "SaveWorkspaceDirectory";
  }

  public class TestScope : ProfilingSessionScopeCore
  {
    /// <summary>
    /// Session lifetime. The singletons below and each snapshot sub-lifetime hang off it.
    /// </summary>
    private readonly Lifetime myLifetime;

    /// <summary>
    /// Can not use Shellless.Assembler.TestScope. As there is different settings for 
    /// shellless and dotMemory unit (for example, option "ProfilerResultPresentation"). 
    /// So it needs different setting schemes (enum may be different, presence of option may be different).
    /// </summary>
    public TestScope(Lifetime lifetime, string sessionName, [NotNull] IProfilingSessionDescriptor profilingSessionDescriptor, [NotNull] Builder parentBuilder) :
      base(lifetime, profilingSessionDescriptor, parentBuilder)
    {
      if (parentBuilder == null) throw new ArgumentNullException(nameof(parentBuilder));
      this.myLifetime = lifetime;
      
      this.Builder.Treat<IDataProvider<IProfilingSessionController>>().AsInstance(DataProviders.Create<IProfilingSessionController>(null));

      // Both contracts resolve through the Evaluator registration below, which makes it a
      // singleton on the session lifetime.
      this.Builder.Treat<IEvaluator>().AsCreated<Evaluator>();
      this.Builder.Treat<ISnapshotConsumer>().AsCreated<Evaluator>();

      this.Builder.Treat<Evaluator>().UsingParameters(sessionName, ForParameter.Named("workspaceDirectory").UseToken(InjectionToken.SaveWorkspaceDirectory)).AsSingleton(this.myLifetime);
      // The workspace builder's FileSystemPath argument comes from the SnapshotsTempDirectory
      // token, and its string argument is explicitly null.
      this.Builder.Treat<IWorkspaceBuilder>().AsCreated<NonRecoverableWorkspaceBuilder>().UsingParameters(ForParameter.OfType<FileSystemPath>().UseToken(InjectionToken.SnapshotsTempDirectory), ForParameter.OfType<string>().UseValue(null)).AsSingleton(this.myLifetime);
      this.Builder.Treat<Rooted<WorkspaceFolder>>().AsCreatedWith<IWorkspaceBuilder>(workspaceBuilder => WorkspaceStructure.Root(workspaceBuilder.WorkspaceRootFolder));
      // The cache folder is derived from the root workspace folder: first its state folder, then
      // that folder's cache folder.
      this.Builder.Treat<Rooted<WorkspaceCacheFolder>>().AsCreatedWith<Rooted<WorkspaceFolder>>(workspaceFolder => workspaceFolder.ToRooted(x => x.StateFolder().CacheFolder()));
      
      // Must follow the registrations above. It builds the workspace builder singleton right away
      // and adds the session by session id, process id and full executable path.
      this.Create<IWorkspaceBuilder>()
        .AddProfilingSession(profilingSessionDescriptor.SessionId, profilingSessionDescriptor.ProcessId, profilingSessionDescriptor.ExecutablePath.FullPath);

      // Reads SnapshotSharedScopes and keeps the returned object reachable until this point.
      GC.KeepAlive(this.SnapshotSharedScopes);
    }

    protected override IFactory CreateSnapshotScopeFactory(SnapshotDescriptor snapshotDescriptor)
    {
      // Each snapshot gets a sub-lifetime named after its id, so id 7 gives "SnapshotScope.7", and
      // it uses this scope's builder as parent. The scope is recorded in SnapshotScopesList before
      // it is returned as the factory.
      var snapshotScope = new SnapshotScope(this.myLifetime.CreateSubLifetime("SnapshotScope." + snapshotDescriptor.SnapshotId), this.Builder, snapshotDescriptor);

      this.SnapshotScopesList.Add(snapshotScope);
      
      return snapshotScope;
    }
  }
}
