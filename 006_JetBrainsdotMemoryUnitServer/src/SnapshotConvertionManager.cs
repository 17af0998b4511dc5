/*
 * Converts raw profiler snapshots into dotMemory snapshot files through a remote converter and
 * re-announces each result as a SnapshotInfo. The constructor builds a data pipe on the
 * dispatcher: raw input is switched to the converter's remote side, converted on its thread pool,
 * and switched back. It is then delivered on a local pool to snapshotDone. A ManualResetEvent set
 * when the pipe activates gates every raw snapshot coming from rawSnapshotDone, and ending the
 * lifetime releases that gate.
 */
using System;
using System.Threading;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Common.Util;
using JetBrains.Common.Util.DataPipes;
using JetBrains.Common.Util.Remoting;
using JetBrains.DataFlow;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Interface.Conversion.Profiler;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemoryUnit.Server
{
  public class SnapshotConvertionManager
  {
    private readonly ILogger myLogger = Logger.GetLogger(typeof(SnapshotConvertionManager));

    public SnapshotConvertionManager([NotNull] IRemotableReference<ISnapshotConverter> snapshotConverter, [NotNull] ISignal<RawSnapshotInfo> rawSnapshotDone, [NotNull] Signal<SnapshotInfo> snapshotDone, [NotNull] IThreading dispatcher, [NotNull] Lifetime lifetime)
    {
      if (snapshotConverter == null) throw new ArgumentNullException("snapshotConverter");
      if (rawSnapshotDone == null) throw new ArgumentNullException("rawSnapshotDone");
      if (snapshotDone == null) throw new ArgumentNullException("snapshotDone");
      if (dispatcher == null) throw new ArgumentNullException("dispatcher");

      Func<RawSnapshotInfo, IExecutionController, SnapshotInfo> convertSnapshotRemotely = GetConvertSnapshotLambdaAntiClosure(snapshotConverter);

      // Assigned inside the dispatcher action, so it stays null until that action has run. The
      // handler below checks for null before pushing a value.
      IDataController<RawSnapshotInfo> rawSnapshotController = null;
      ManualResetEvent pipeIsCreated = new ManualResetEvent(false);
      dispatcher.ExecuteOrQueue(lifetime, "CreateConvertSnapshotPipe", () => {
        var snapshotConverterRemoteComm = snapshotConverter.GetComm();
        DataPipeLifetime dataPipeLifetime = DataPipeLifetimeEx.CreateDataPipeLifetime(Lifetime.Eternal);
        var localToRemotePair = dataPipeLifetime.SwitchRemote(snapshotConverterRemoteComm).CreateRemotablePair(dataPipeLifetime);
        rawSnapshotController = DataProviders.Create<RawSnapshotInfo>();
        // TrackActivation sets the event once the pipe reports it is active, and that is what
        // releases the constructor's wait and the raw-snapshot handler.
        MiscEx.TrackActivation(rawSnapshotController, (bool value) => {
          if (value) {
            pipeIsCreated.Set();
          }
        })
        .SwitchStreamRemote(snapshotConverterRemoteComm)
        .ToThreadPool(localToRemotePair)
        .TransformSafe(convertSnapshotRemotely)
        .SwitchStreamLocal()
        .Transform(p => p)
        .ToThreadPool(dataPipeLifetime)
        .SubscribeSafe(lifetime.CreateSubLifetime("SubscribeConvertSnapshotDataPipe"), (SnapshotInfo snapshotInfo) => {
          myLogger.Verbose("Snapshot converted {0}", snapshotInfo);
          snapshotDone.Fire(snapshotInfo);
        });
      });

      const int MaxDelayInSeconds = 10;
      // On timeout construction continues; a raw snapshot that arrives before the pipe waits for
      // it.
      pipeIsCreated.WaitOneWithTimeout(TimeSpan.FromSeconds(MaxDelayInSeconds));

      // Setting the event on termination keeps handlers that are still waiting from blocking
      // forever after the lifetime ends.
      lifetime.OnTermination(() => { pipeIsCreated.Set(); });
      rawSnapshotDone.Advise(lifetime, (RawSnapshotInfo rawSnapshotInfo) => {
        // Blocks the signal's caller, with no timeout, until the pipe is active or the lifetime
        // has ended.
        pipeIsCreated.WaitOne();
        if (rawSnapshotController != null) rawSnapshotController.Value = rawSnapshotInfo;
      });
    }

    /// <summary>
    /// The returned lambda captures only the converter reference, not the constructor's locals. It
    /// reads the converter's Value again on every call.
    /// </summary>
    private static Func<RawSnapshotInfo, IExecutionController, SnapshotInfo> GetConvertSnapshotLambdaAntiClosure(IRemotableReference<ISnapshotConverter> remoteSnapshotConverter) {
      return (rawSnapshotInfo, executionController) => {
        var snapshotIndexFile = rawSnapshotInfo.SnapshotIndexFilePath;
        // The output is a new temporary file with a .dms extension, placed in the same directory
        // as the raw index file.
        var snapshotFile = FileSystemDefinition.CreateTemporaryFile(snapshotIndexFile.Directory, ".dms");
        remoteSnapshotConverter.Value.Convert(snapshotIndexFile, snapshotFile, executionController);
        // Id, order number and process info are copied over from the raw snapshot. Only the file
        // path changes, to the converted file.
        return new SnapshotInfo(rawSnapshotInfo.SnapshotId, rawSnapshotInfo.OrderNumber, snapshotFile, rawSnapshotInfo.ProcessInfo);
      };
    }
  }
}
