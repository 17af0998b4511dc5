/*
 * Holds a recent item for display: a name, a path, an existence flag, a size and its
 * IRecentChoice.
 */
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History.Impl
{
  internal sealed class RecentNode : IRecentNode
  {
    public string Name { [UsedImplicitly] get; set; }
    public string Path { [UsedImplicitly] get; set; }
    public bool Exists { [UsedImplicitly] get; set; }
    public IRecentChoice Choice { [UsedImplicitly] get; set; }
    public long Size { [UsedImplicitly] get; set; }
  }
}
