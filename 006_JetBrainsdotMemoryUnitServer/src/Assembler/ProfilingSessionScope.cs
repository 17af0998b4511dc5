/*
 * Child dependency scope for one profiled process. Its constructor connects the session's
 * raw-snapshot signal to a SnapshotConvertionManager together with a new converted-snapshot
 * signal. It also publishes that signal in the shared collection resolved through the parent
 * builder and registers a remote snapshot converter. CreateTestScope then hands out per-test
 * scopes that chain to this scope's builder.
 */
using System;
using System.Threading;
using Armature;
using Armature.Core;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Common.Util;
using JetBrains.Common.Util.Remoting;
using JetBrains.Common.Util.Tasks;
using JetBrains.Common.Util.Tasks.Impl;
using JetBrains.DataFlow;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Conversion.Profiler;
using JetBrains.dotMemory.Dal.Interface.Conversion.Profiler;
using JetBrains.dotMemory.Assembler;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemoryUnit.Server.Assembler
{
  public class ProfilingSessionScope : StandardFactory
  {
    private readonly string mySessionName;
    private readonly ProfilingSessionCoreModel myProfilingSessionCoreModel;

    public ProfilingSessionScope(string sessionName,
      [NotNull] ProfilingSessionCoreModel profilingSessionCoreModel,
      [NotNull] Builder parentBuilder,
      [NotNull] Lifetime lifetime)
      : base("ProfilingSessionScope", parentBuilder)
    {
      if (profilingSessionCoreModel == null)
        throw new ArgumentNullException(nameof(profilingSessionCoreModel));

      mySessionName = sessionName;
      myProfilingSessionCoreModel = profilingSessionCoreModel;

      var onConvertedSnapshotDone = new Signal<SnapshotInfo>(lifetime, "ConvertedSnapshot.Done");

      // This resolves through the parent builder. ShellScope registers a single instance of this
      // collection, so the converted-snapshot signal of every session lands in the same list.
      var onTestSnapshotDone = this.Create<ListEvents<ISignal<SnapshotInfo>>>();
      onTestSnapshotDone.Add(lifetime, onConvertedSnapshotDone);

      Builder.Treat<IRemotableReference<ISnapshotConverter>>()
        .AsCreatedWith<IThreading, Lifetime>((threading, lt) => CreateRemoteSnapshotConverter(threading, lt))
        .AsSingleton(lifetime);

      Builder.Treat<SnapshotConvertionManager>()
        .AsIs()
        .UsingParameters(profilingSessionCoreModel.OnRawSnapshotDone, onConvertedSnapshotDone)
        .AsSingleton(lifetime);

      // The manager is created eagerly rather than on first request, so it exists as soon as the
      // scope is built.
      this.Create<SnapshotConvertionManager>();
    }

    private static IRemotableReference<ISnapshotConverter> CreateRemoteSnapshotConverter(IThreading threading, Lifetime lifetime)
    {
      IRemotableReference<SnapshotConverter> result = null;
      // The converter is built on the threading queue while the calling thread blocks on this
      // event. The finally block sets the event even when creation throws; in that case the method
      // returns null.
      var done = new ManualResetEvent(false);

      threading.ExecuteOrQueue(lifetime, "CreateRemoteSnapshotConverter", () =>
      {
        try
        {
          var waitForExternalStorageExitLifetime = lifetime.CreateSubLifetime($"{nameof(ProfilingSessionScope)}.CreateRemoteSnapshotConverter.waitForExternalStorageExitLifetime");
          var externalStorageLifetime = lifetime.CreateSubLifetime($"{nameof(ProfilingSessionScope)}.CreateRemoteSnapshotConverter.externalStorageLifetime");
          var externalStorage = ExternalStorage.Create(externalStorageLifetime, Logger.LogException, PlatformKind.CurrentArchitecture);

          // When the parent lifetime ends, this handler blocks until the external storage signals
          // Exited.
          waitForExternalStorageExitLifetime.OnTermination(() => externalStorage.Exited.WaitOne());

          result = externalStorage.RemoteCommunicator.Build(() => SnapshotConverter.Create());
        }
        finally
        {
          done.Set();
        }
      });

      done.WaitOne();
      done.Dispose();

      return result;
    }

    public TestScope CreateTestScope(Lifetime lifetime)
    {
      // The test scope gets its own nested lifetime and this scope's Builder as its parent, so it
      // can resolve everything registered here and in ShellScope.
      return new TestScope(lifetime.CreateSubLifetime("TestScope"), mySessionName, myProfilingSessionCoreModel.ProfilingSessionDescriptor, Builder);
    }
  }
}
