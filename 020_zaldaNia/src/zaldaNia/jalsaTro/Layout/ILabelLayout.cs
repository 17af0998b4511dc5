namespace zaldaNia.jalsaTro.Layout
{
  using zaldaNia.jalsaTro.Algorithms.Geometry;

  /// <summary>
  /// UserData is the only writable member, and both boxes are read-only.
  /// </summary>
  public interface ILabelLayout
  {
    gbddhdmsnc Box { get; }

    fmcpgrapdatierlbis OrientedBox { get; }

    object UserData { get; set; }
  }
}
