namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Where the port at an end of an edge of a folding view stands: at the master graph's node, at a folded (collapsed)
  /// group node, or at a dummy node that stands for another.
  /// </summary>
  internal enum EdgePortKind
  {
    Master,
    Folded,
    Dummy
  }
}
