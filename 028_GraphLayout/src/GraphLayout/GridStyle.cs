namespace GraphLayout {

/// <summary>
/// Provides grid settings and edge groups to the layout.
/// </summary>
public class GridStyle : LayoutBindingBase {
   private GridPlacement gridSettings;
   /// <summary>
   /// The grid placement of the nodes.
   /// </summary>
   [GraphCore.NotNull]
   public GridPlacement GridSettings {
   get {
         return gridSettings ?? (gridSettings = new GridPlacement());
      }
      set {
         gridSettings = value;
      }
   }
   /// <summary>
   /// Determines the edges that belong to groups.
   /// </summary>
   [GraphCore.NotNull]
   public ItemFilter<GraphCore.IEdge> Groups {
   get {
         return groups ?? (groups = new ItemFilter<GraphCore.IEdge>());
      }
      set {
         groups = value;
      }
   }
   private ItemFilter<GraphCore.IEdge> groups;
   /// <summary>
   /// Grid settings are applied only when GridSettings was read or assigned; groups are passed to
   /// the adapter even when still null.
   /// </summary>
   internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData) {
      if (gridSettings != null) {
         gridSettings.ApplyLayout(adapter, scope, layoutData);
      }
      LayoutBindingBase.ApplyObjectMapping<GraphCore.IEdge>(adapter, AlgorithmCore.Xwzd.iwzL, groups);
   }}
}
