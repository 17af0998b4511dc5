// Stand-in for the product's code analysis of open documents (an engine, not rebuilt): the state of each document, which
// the engine sets as it analyses; a document it hasn't seen is ok.
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon
{
  [SolutionComponent]
  public class DaemonBase
  {
    private static readonly object ourNoDocument = new object();
    private readonly Dictionary<object, DaemonState> myStates = new Dictionary<object, DaemonState>();

    public DaemonState State(IDocument document)
    {
      lock (myStates)
        return myStates.TryGetValue(document ?? ourNoDocument, out var state) ? state : DaemonState.ok;
    }

    /// <summary>What the engine does when it has analysed the document (null for a text control without one).</summary>
    public void SetState(IDocument document, DaemonState state)
    {
      lock (myStates)
        myStates[document ?? ourNoDocument] = state;
    }
  }
}
