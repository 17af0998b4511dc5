namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>One end, source or target, of a master edge in a given folding state.</summary>
  internal struct MasterEdgeEnd
  {
    private readonly bool isSource;
    private readonly MasterEdgeState owner;

    internal MasterEdgeEnd(bool isSource, MasterEdgeState owner)
    {
      this.isSource = isSource;
      this.owner = owner;
    }

    internal bool IsSource { get { return isSource; } }
    internal MasterEdgeState Owner { get { return owner; } }
  }
}
