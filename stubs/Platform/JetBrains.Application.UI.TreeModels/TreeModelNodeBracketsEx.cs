// Stand-in for the platform's brackets of a tree model, held while many of its nodes are read: the stand-ins' trees
// change only on the main thread, so the brackets hold nothing.
using System;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.TreeModels
{
  public static class TreeModelNodeBracketsEx
  {
    /// <summary>The brackets of the node's model (of none for no node), to dispose when the reading is done.</summary>
    public static IDisposable GetBrackets(this TreeModelNode node) => Disposable.Empty;
  }
}
