namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// What a bend's lookup gives for the placing of the bend while it snaps (see the lookup
  /// decorator's bend snap result provider). Nothing in the library calls a member of it.
  /// </summary>
  public interface IBendPlacer
  {
  }
}
