namespace zaldaNia.jalsaTro.Layout.Transformer
{
  /// <summary>
  /// Specifies the kind of a transformation.
  /// </summary>
  public enum GraphTransformKind : int
  {
    /// <summary>
    /// Specifies mirroring along the x-axis.
    /// </summary>
    MirrorXaxis = 0,
    /// <summary>
    /// Specifies mirroring along the y-axis.
    /// </summary>
    MirrorYaxis = 1,
    /// <summary>
    /// Specifies a rotation transformation.
    /// </summary>
    Rotate = 2,
    /// <summary>
    /// Specifies a scale transformation.
    /// </summary>
    Scale = 3,
    /// <summary>
    /// Specifies a translate (shift) transformation.
    /// </summary>
    Translate = 4
  }

}
