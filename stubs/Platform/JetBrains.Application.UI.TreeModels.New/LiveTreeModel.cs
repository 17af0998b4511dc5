// Stand-in for the platform's live tree model: a tree model whose nodes are guarded by its lock, and whose updater of the
// nodes' children can be dumped (none here).
using JetBrains.Application.UI.TreeModels;
using JetBrains.Util.Concurrency;

namespace JetBrains.Application.UI.TreeModels.New
{
  public abstract class LiveTreeModel : TreeModel
  {
    public abstract ReadWriteLock Lock { get; }

    /// <summary>The updater of the nodes' children; null for none.</summary>
    public virtual object NodeChildrenUpdater => null;
  }
}
