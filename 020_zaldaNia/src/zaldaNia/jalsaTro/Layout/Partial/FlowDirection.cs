namespace zaldaNia.jalsaTro.Layout.Partial
{
  /// <summary>
  /// Specifies the flow direction of the layout.
  /// </summary>
  public enum FlowDirection : sbyte
  {
    /// <summary>
    /// No flow direction.
    /// </summary>
    None = -1,

    /// <summary>
    /// The flow goes from the top of the drawing to the bottom.
    /// </summary>
    TopToBottom = 0,

    /// <summary>
    /// The flow goes from the bottom of the drawing to the top.
    /// </summary>
    BottomToTop = 2,

    /// <summary>
    /// The flow goes from the left of the drawing to the right.
    /// </summary>
    LeftToRight = 1,

    /// <summary>
    /// The flow goes from the right of the drawing to the left.
    /// </summary>
    RightToLeft = BottomToTop | LeftToRight,

    /// <summary>
    /// Auto detection of the flow direction.
    /// </summary>
    AutoDetect = 5,
  }

}
