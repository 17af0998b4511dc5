// Stand-in for the platform's news of a tree grid node's checked state changing: the node, its state before and now
// (null for neither checked nor unchecked).
using System;
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser
{
  public class NodeCheckedStateChangedEventArgs : EventArgs
  {
    public NodeCheckedStateChangedEventArgs(TreeModelNode node, bool? previous, bool? current)
    {
      Node = node;
      Previous = previous;
      Current = current;
    }

    public TreeModelNode Node { get; }

    public bool? Previous { get; }

    public bool? Current { get; }
  }
}
