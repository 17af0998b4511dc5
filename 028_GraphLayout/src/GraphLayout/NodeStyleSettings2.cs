/*
 * Passes a style value of type lxPj for each node to the layout: ApplyLayout hands the NodeStyles
 * map to ApplyNodeMapping under the key nxWl.
 */
namespace GraphLayout {
   using zaldaNia.Graph;

   /// <summary>
   /// Provides a style value for each node to the layout.
   /// </summary>
   public class NodeStyleSettings2 : LayoutBindingBase {
      /// <summary>
      /// Stays null until NodeStyles is read or set, so ApplyLayout passes null when no styles were
      /// given.
      /// </summary>
      private DataMap<INode, AlgorithmCore.lxPj> nodeStyles;
      [GraphCore.NotNull]
      public DataMap<INode, AlgorithmCore.lxPj> NodeStyles {
      get {
            return nodeStyles ?? (nodeStyles = new DataMap<INode, AlgorithmCore.lxPj>());
         }
         set {
            nodeStyles = value;
         }
      }

      internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData) {
         LayoutBindingBase.ApplyNodeMapping<INode, AlgorithmCore.lxPj>(adapter, AlgorithmCore.qxWZ.nxWl, nodeStyles);
      }}
}
