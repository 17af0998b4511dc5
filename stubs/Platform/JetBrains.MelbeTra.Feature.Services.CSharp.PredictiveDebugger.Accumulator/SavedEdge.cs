// Stand-in for the predictive debugger's saved reference from a predicted object to a value (an engine, not rebuilt): the
// element it goes through (a member, an element of an index) and the evaluation saved at it, its value, type and name;
// its children, made once each by their element; a snapshot of the debugger's state applied to it stands until its
// cookie is disposed.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator
{
  public class SavedEdge
  {
    private readonly Dictionary<object, SavedEdge> myChildren = new Dictionary<object, SavedEdge>();
    private readonly IDeclaredElement myElement;

    public SavedEdge(SavedEdge parent, IDeclaredElement element, IPredictiveSavedEvaluation evaluation)
    {
      Parent = parent;
      myElement = element;
      Evaluation = evaluation;
    }

    /// <summary>Null for a root.</summary>
    public SavedEdge Parent { get; }

    /// <summary>The evaluation saved at the edge; null for none.</summary>
    public IPredictiveSavedEvaluation Evaluation { get; }

    public IType Type => Evaluation?.Type;

    public string Value => Evaluation?.Value;

    /// <summary>Whether the value has no children of its own to show.</summary>
    public bool IsPrimitiveValue => Evaluation != null && !Evaluation.HasChildren;

    /// <summary>The element the edge goes through; null for a root.</summary>
    public IDeclaredElement GetElement() => myElement;

    public string GetName() => myElement?.ShortName;

    /// <summary>The child through the indexer at the indices, its evaluation that of the element at them.</summary>
    public SavedEdge GetIndexChild(IProperty indexer, int[] indices)
    {
      var names = indices.Select(index => index.ToString()).ToArray();
      var key = indexer + "[" + string.Join(",", names) + "]";
      var evaluation = Evaluation?.GetIndexChild(names)?.ToSaved(Evaluation.Expression, null);
      return evaluation == null ? null : Child(key, () => new SavedEdge(this, indexer, evaluation));
    }

    /// <summary>The child through the member, made even when its value is not known.</summary>
    public SavedEdge GetChildForce(ITypeMember member) =>
      member == null ? null : Child(member, () => new SavedEdge(this, member, Evaluation?.GetChild(member.ShortName)?.ToSaved(Evaluation.Expression, null)));

    /// <summary>The child of the evaluation, through the element of an index.</summary>
    public SavedEdge AddChildren(IPredictiveSavedEvaluation evaluation, IndexDebuggerElement element) =>
      Child(element.ShortName, () => new SavedEdge(this, element, evaluation));

    private SavedEdge Child(object key, Func<SavedEdge> create)
    {
      lock (myChildren)
      {
        if (!myChildren.TryGetValue(key, out var child))
          myChildren[key] = child = create();
        return child;
      }
    }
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
