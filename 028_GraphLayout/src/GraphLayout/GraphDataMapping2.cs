namespace GraphLayout {
   using zaldaNia.Graph;

/// <summary>
/// Provides groups and weight and length values for nodes and edges to the layout.
/// </summary>
   public class GraphDataMapping2 : LayoutBindingBase {
   /// <summary>
   /// Each field stays null until its property is read, and a null field is handed to the adapter
   /// as is.
   /// </summary>
   private ItemFilter<GraphCore.IEdge> groups;
   private DataMap<INode, double> nodeWeights;
   private DataMap<GraphCore.IEdge, double> edgeWeights;
   private DataMap<GraphCore.IEdge, double> edgeMinLengths;
   private DataMap<GraphCore.IEdge, double> edgeMaxLengths;
   private DataMap<GraphCore.IEdge, double> labelWeights;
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
   /// <summary>
   /// Determines the weights of the nodes.
   /// </summary>
   [GraphCore.NotNull]
   public DataMap<INode, double> NodeWeights {
   get {
         return nodeWeights ?? (nodeWeights = new DataMap<INode, double>());
      }
      set {
         nodeWeights = value;
      }
   }
   /// <summary>
   /// Determines the weights of the edges.
   /// </summary>
   [GraphCore.NotNull]
   public DataMap<GraphCore.IEdge, double> EdgeWeights {
   get {
         return edgeWeights ?? (edgeWeights = new DataMap<GraphCore.IEdge, double>());
      }
      set {
         edgeWeights = value;
      }
   }
   /// <summary>
   /// Determines the minimum lengths of the edges.
   /// </summary>
   [GraphCore.NotNull]
   public DataMap<GraphCore.IEdge, double> EdgeMinLengths {
   get {
         return edgeMinLengths ?? (edgeMinLengths = new DataMap<GraphCore.IEdge, double>());
      }
      set {
         edgeMinLengths = value;
      }
   }
   /// <summary>
   /// Determines the maximum lengths of the edges.
   /// </summary>
   [GraphCore.NotNull]
   public DataMap<GraphCore.IEdge, double> EdgeMaxLengths {
   get {
         return edgeMaxLengths ?? (edgeMaxLengths = new DataMap<GraphCore.IEdge, double>());
      }
      set {
         edgeMaxLengths = value;
      }
   }
   /// <summary>
   /// Determines the label weights of the edges.
   /// </summary>
   [GraphCore.NotNull]
   public DataMap<GraphCore.IEdge, double> LabelWeights {
   get {
         return labelWeights ?? (labelWeights = new DataMap<GraphCore.IEdge, double>());
      }
      set {
         labelWeights = value;
      }
   }
   /// <summary>
   /// Passes every mapping to the adapter under its own key, even when the field was never touched
   /// and is still null.
   /// </summary>
   internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData) {
      // Groups goes through the object mapping; the weight and length maps go through the node
      // mapping, edges included.
      LayoutBindingBase.ApplyObjectMapping<GraphCore.IEdge>(adapter, AlgorithmCore.XwnN.Gwnk, groups);
      LayoutBindingBase.ApplyNodeMapping<INode, double>(adapter, AlgorithmCore.XwnN.dwn1, nodeWeights);
      LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, double>(adapter, AlgorithmCore.XwnN.ywnX, edgeWeights);
      LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, double>(adapter, AlgorithmCore.XwnN.gwnT, edgeMinLengths);
      LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, double>(adapter, AlgorithmCore.XwnN.Iwnp, edgeMaxLengths);
      LayoutBindingBase.ApplyNodeMapping<GraphCore.IEdge, double>(adapter, AlgorithmCore.XwnN.vwnA, labelWeights);
   }}
}
