// Stand-in for the predictive debugger's saved reference from a predicted object to a value (an engine, not rebuilt): a
// snapshot of the debugger's state applied to it stands until its cookie is disposed.
using System;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator
{
  public class SavedEdge
  {
    /// <summary>The snapshot that the edge's values are read in; null for none.</summary>
    public DebuggerState2.Snapshot AppliedSnapshot { get; private set; }

    public SnapshotCookie ApplySnapshot(DebuggerState2.Snapshot snapshot)
    {
      AppliedSnapshot = snapshot;
      return new SnapshotCookie(this, snapshot);
    }

    /// <summary>The application of a snapshot to an edge, until disposed.</summary>
    public sealed class SnapshotCookie : IDisposable
    {
      private readonly SavedEdge myEdge;
      private readonly DebuggerState2.Snapshot mySnapshot;

      internal SnapshotCookie(SavedEdge edge, DebuggerState2.Snapshot snapshot)
      {
        myEdge = edge;
        mySnapshot = snapshot;
      }

      /// <summary>Applies the snapshot again, to the edges added since.</summary>
      public void UpdateSnapshot() => myEdge.AppliedSnapshot = mySnapshot;

      public void Dispose()
      {
        if (myEdge.AppliedSnapshot == mySnapshot)
          myEdge.AppliedSnapshot = null;
      }
    }
  }
}
