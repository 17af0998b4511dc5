namespace zaldaNia.jalsaTro.Layout.Hierarchic {
  /// <summary>
  /// This class declares constants for the <see cref="IDrawer.PreferredPlacementDescriptor"/> 
  /// and <see cref="IDrawer.MinimalNodeDistanceDescriptor"/> descriptors.
  /// </summary>
  public static class DrawerNodeKeys {
    ///<summary>
    /// Descriptor for 
    /// <see cref="IDrawer.PreferredPlacementDescriptor"/> 
    /// that results in node layout synchronized along its bounding box's
    /// left edge.
    /// </summary>
    public static readonly object
      NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
    ///<summary>
    /// Descriptor for 
    /// <see cref="IDrawer.PreferredPlacementDescriptor"/> 
    /// that results in node layout synchronized along its bounding box's
    /// right edge.
    /// </summary>
    public static readonly object
      NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
    ///<summary>
    /// Descriptor for 
    /// <see cref="IDrawer.PreferredPlacementDescriptor"/> 
    /// that results in node layout synchronized along its bounding box's
    /// top edge.
    /// </summary>
    public static readonly object
      NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
    ///<summary>
    /// Descriptor for 
    /// <see cref="IDrawer.PreferredPlacementDescriptor"/> 
    /// that results in node layout synchronized along its bounding box's
    /// bottom edge.
    /// </summary>
    public static readonly object
      NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
    ///<summary>
    /// Descriptor for 
    /// <see cref="IDrawer.MinimalNodeDistanceDescriptor"/> 
    /// for the distance between nodes.
    /// </summary>
    public static readonly object
      NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
  }
}
