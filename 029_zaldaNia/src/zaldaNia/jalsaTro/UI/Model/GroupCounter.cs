namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The hierarchy manager's count of the gestures that use a group (moving or resizing its
  /// children) and of those pending on it; when a gesture that changed the group commits, the
  /// group's bounds are adjusted to its children.
  /// </summary>
  internal sealed class GroupCounter
  {
    private readonly INode group;
    private readonly HierarchyManager manager;
    private int usageCount;
    private int pendingCount;
    private bool changed;

    internal GroupCounter(INode group, HierarchyManager manager)
    {
      this.group = group;
      this.manager = manager;
    }

    internal INode GetGroup()
    {
      return group;
    }

    internal int GetUsageCount()
    {
      return usageCount;
    }

    internal void SetUsageCount(int count)
    {
      usageCount = count;
    }

    internal int GetPendingCount()
    {
      return pendingCount;
    }

    internal void SetPendingCount(int count)
    {
      pendingCount = count;
    }

    internal void SetChanged(bool changed)
    {
      this.changed = changed;
    }

    /// <summary>Adjusts the group's bounds if a gesture changed it, and clears the change.</summary>
    internal void Commit()
    {
      if (changed)
      {
        changed = false;
        manager.AdjustGroupBounds(group);
      }
    }
  }
}
