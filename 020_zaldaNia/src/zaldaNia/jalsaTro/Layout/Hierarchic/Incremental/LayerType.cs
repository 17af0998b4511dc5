namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Specifies the type of a layer.
  /// </summary>
  public enum LayerType : sbyte
  {
    /// <summary>
    /// Normal is 0 and so the default. ILayerList.Insert takes one of these values.
    /// </summary>
    Normal = 0,
    Label = 1,
    SourceGroupNodes = 2,
    TargetGroupNodes = 3,
  }
}
