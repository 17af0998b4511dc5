// Stand-in for the product's adapter of a tree of values to an asynchronous tree browser: its root, each node's
// children (built asynchronously when they aren't yet), and how nodes are compared to keep the same rows and to spot
// recursion.
using System.Collections;
using System.Threading.Tasks;
using JetBrains.Application.Progress;

namespace JetBrains.MelbeTra.Feature.Services.UI.AsyncTreeBrowser
{
  public interface ITreeModelAdapter
  {
    /// <summary>Null for no tree.</summary>
    object RootNode { get; }

    ICollection GetOutgoing(object node);
    bool CanHaveChildren(object node);
    bool IsOutgoingBuilt(object node);
    Task BuildOutgoingAsync(object parentNode, IProgressIndicator progressIndicator = null, bool sync = false);

    /// <summary>Whether the nodes stand for the same value (a row keeps its state).</summary>
    bool SemanticCompare(object firstNode, object secondNode);

    /// <summary>Whether a node repeats one above it (the tree stops there).</summary>
    bool RecursionPreventionCompare(object firstNode, object secondNode);
  }
}
