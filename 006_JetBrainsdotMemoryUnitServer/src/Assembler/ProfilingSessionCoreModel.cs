/*
 * Immutable holder that pairs a profiling session's descriptor with its raw-snapshot signal. Both
 * values are required and checked for null. ShellScope builds a ProfilingSessionScope each time
 * one of these is added to its registered list.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.dotMemory.Dal.Interface;

namespace JetBrains.dotMemoryUnit.Server.Assembler
{
  public class ProfilingSessionCoreModel
  {
    public ProfilingSessionCoreModel([NotNull] IProfilingSessionDescriptor profilingSessionDescriptor,
      [NotNull] Signal<RawSnapshotInfo> onRawSnapshotDone)
    {
      if (profilingSessionDescriptor == null)
        throw new ArgumentNullException(nameof(profilingSessionDescriptor));
      if (onRawSnapshotDone == null)
        throw new ArgumentNullException(nameof(onRawSnapshotDone));

      ProfilingSessionDescriptor = profilingSessionDescriptor;
      OnRawSnapshotDone = onRawSnapshotDone;
    }

    public IProfilingSessionDescriptor ProfilingSessionDescriptor { get; }
    public Signal<RawSnapshotInfo> OnRawSnapshotDone { get; }
  }
}
