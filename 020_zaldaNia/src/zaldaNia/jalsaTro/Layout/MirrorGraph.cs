using System;
using System.Linq;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout {
  /// <summary>
  /// A layout graph that mirrors an original graph together with its layout.
  /// The layout calculated on this graph can be written back to the original
  /// layout with <see cref="ApplyLayout()"/>, and <see cref="LayoutForOriginalGraph"/>
  /// offers the current layout of this graph for the elements of the original graph.
  /// </summary>
  public class MirrorGraph : LayoutGraph
  {
    /// <summary>
    /// Node copy to its own NodeLayout. Layouts run on the copy change these objects, not the
    /// original layouts, until ApplyLayout writes them back.
    /// </summary>
    zaldaNia.jalsaTro.Algorithms.INodeMap nodeLayoutMap;
    IEdgeMap edgeLayoutMap;
    /// <summary>
    /// Node copy to its array of copied label layouts. Despite the name, this holds label arrays,
    /// not node layouts.
    /// </summary>
    zaldaNia.jalsaTro.Algorithms.INodeMap pureNodeLayout;
    /// <summary>
    /// Edge copy to its array of copied edge label layouts.
    /// </summary>
    IEdgeMap pureEdgeLayout;
    zaldaNia.jalsaTro.Util.INodeMap nodeLabelOwners;
    zaldaNia.jalsaTro.Util.INodeMap edgeLabelOwners;
    /// <summary>
    /// Node copy to original node object.
    /// </summary>
    zaldaNia.jalsaTro.Algorithms.INodeMap nodeInstance;
    /// <summary>
    /// Copied node label layout to original label layout. WrappedDataProvider uses it so data
    /// lookups by label reach the original.
    /// </summary>
    zaldaNia.jalsaTro.Util.INodeMap pureNodeLabelLayouts;
    IEdgeMap edgeInstance;
    zaldaNia.jalsaTro.Util.INodeMap pureEdgeLabelLayouts;
    /// <summary>
    /// Original node or edge object to its copy. Nodes and edges share this one map, so a node
    /// object and an edge object must not be equal keys.
    /// </summary>
    zaldaNia.jalsaTro.Util.INodeMap revInstance;
    IGraphDataProvider originalGraph;
    ILayoutDataProvider originalLayouter;

    /// <summary>
    /// Creates a mirror of the given layout graph.
    /// </summary>
    public MirrorGraph(LayoutGraph graph) : this((IGraphDataProvider)graph, (ILayoutDataProvider)graph)
    {
    }

    /// <summary>
    /// Creates a mirror of the given graph and its layout.
    /// </summary>
    public MirrorGraph(IGraphDataProvider graph, ILayoutDataProvider layout) {

      // Owner maps and label maps are created before any element is copied, because CreateNode and
      // CreateEdge fill them.
      nodeLabelOwners = new EdgeDataMap();
      edgeLabelOwners = new EdgeDataMap();
      originalGraph = graph;
      originalLayouter = layout;
      nodeLayoutMap = CreateNodeMap();
      pureNodeLayout = CreateNodeMap();
      edgeLayoutMap = CreateEdgeMap();
      pureEdgeLayout = CreateEdgeMap();
      nodeInstance = CreateNodeMap();
      edgeInstance = CreateEdgeMap();
      pureEdgeLabelLayouts = new EdgeDataMap();
      pureNodeLabelLayouts = new EdgeDataMap();
      revInstance = new EdgeDataMap();

      // Nodes must be copied before edges, because CreateEdge looks up the copied end nodes in
      // revInstance.
      initPureNodes(graph);
      initPureEdges(graph);
      // Data providers are wrapped after all elements exist. They resolve keys through the
      // instance maps on each lookup, not at wrap time.
      initGraphData(graph);

      //adapt the id keys
      IDataMapReader data = graph.GetDataProvider(LayoutDataKeys.NodeIdDpKey);
      // This runs after initGraphData, so it replaces any plain wrapper registered for the id key.
      // With no original id provider (data is null), the original object itself serves as the id.
      AddDataProvider(LayoutDataKeys.NodeIdDpKey, new NodeIdProvider(this, data));
      data = graph.GetDataProvider(LayoutDataKeys.EdgeIdDpKey);
      AddDataProvider(LayoutDataKeys.EdgeIdDpKey, new EdgeIdProvider(this, data));
    }

    // this method initializes all data providers given in the original graph
    // to meaningful data providers for the layout graph
    void initGraphData(IGraphDataProvider graph) {
      object[] dpKeys = graph.DataProviderKeys;
      for (int i = 0; i < dpKeys.Length; i++) {
        IDataMapReader origDP = graph.GetDataProvider(dpKeys[i]);
        if (origDP is IDataSetter) {
          // Setters are kept writable, so values a layout stores for a copy land on the original
          // element.
          AddDataProvider(dpKeys[i], new WrappedDataAcceptor(this, origDP));
        } else {
          AddDataProvider(dpKeys[i], new WrappedDataProvider(this, origDP));
        }
      }
    }

    void initPureEdges(IGraphDataProvider graph) {
      IIterator edges = graph.GetEdgeObjects();
      while (edges.HasNext) {
        CreateEdge(edges.Next());
      }
    }

    /// <summary>
    /// Creates the copy of the given edge of the original graph.
    /// </summary>
    public virtual Edge CreateEdge(object origEdge) {
      // create the edge
      Node source = (Node)revInstance.Get(originalGraph.GetSource(origEdge));
      // Both end nodes must already have copies. Otherwise source or target is null here.
      Node target = (Node)revInstance.Get(originalGraph.GetTarget(origEdge));
      Edge e = CreateEdge(source, target);
      edgeInstance.Set(e, origEdge);
      revInstance.Put(origEdge, e);

      //associate the original layout
      edgeLayoutMap.Set(e, new EdgeLayout(originalLayouter.GetEdgeLayout(origEdge)));

      IEdgeLabelLayout[] edgeLabelLayouts = originalLayouter.GetEdgeLabelLayouts(origEdge);
      IEdgeLabelLayout[] pelayouts = new IEdgeLabelLayout[edgeLabelLayouts.Length];
      for (int i = 0; i < pelayouts.Length; i++) {
        // Each label gets a fresh SimpleLabel holding the box, parameter, model and preferred
        // placement, so a layout can move it without touching the original label.
        SimpleLabel lbl = new SimpleLabel();
        lbl.OrientedBox = edgeLabelLayouts[i].OrientedBox;
        lbl.ModelParameter = edgeLabelLayouts[i].ModelParameter;
        lbl.EdgeLabelModel = edgeLabelLayouts[i].LabelModel;
        lbl.PreferredPlacement = edgeLabelLayouts[i].PreferredPlacement;
        pelayouts[i] = lbl;
        // The owner and original entries let GetFeature and the wrapped data providers map this
        // copied label back.
        edgeLabelOwners.Put(pelayouts[i], e);
        pureEdgeLabelLayouts.Put(pelayouts[i], edgeLabelLayouts[i]);
      }
      pureEdgeLayout.Set(e, pelayouts);

      return e;
    }

    /// <summary>
    /// Creates the factory that copies elements into this graph.
    /// </summary>
    protected override GraphCopier.ICopyFactory AllocateFactory() {
      // Copies made through the graph copier go through CreateNode and CreateEdge, so they get the
      // same original mappings as the initial mirror.
      return new CopyFactory(this);
    }

    void initPureNodes(IGraphDataProvider graph) {
      IIterator nodes = graph.GetNodeObjects();
      while (nodes.HasNext) {
        CreateNode(nodes.Next());
      }
    }

    /// <summary>
    /// Creates the copy of the given node of the original graph.
    /// </summary>
    public virtual Node CreateNode(object origNode) {
      // create the node
      Node n = CreateNode();

      //associate with the original layout
      revInstance.Put(origNode, n);
      nodeInstance.Set(n, origNode);
      // The layout is copied, so position and size edits stay on the mirror until ApplyLayout.
      nodeLayoutMap.Set(n, new NodeLayout(originalLayouter.GetNodeLayout(origNode)));

      INodeLabelLayout[] nodelbls = originalLayouter.GetNodeLabelLayouts(origNode);
      INodeLabelLayout[] pnlayouts = new INodeLabelLayout[nodelbls.Length];
      for (int i = 0; i < pnlayouts.Length; i++) {
        // Only the box, model parameter and model are taken over for node labels.
        NodeLabelLayout lbl = new NodeLabelLayout();
        lbl.OrientedBox = nodelbls[i].OrientedBox;
        lbl.ModelParameter = nodelbls[i].ModelParameter;
        lbl.LabelModel = nodelbls[i].LabelModel;
        pnlayouts[i] = lbl;
        nodeLabelOwners.Put(pnlayouts[i], n);
        pureNodeLabelLayouts.Put(pnlayouts[i], nodelbls[i]);
      }
      pureNodeLayout.Set(n, pnlayouts);
      return n;
    }

    /// <summary>
    /// Removes the copies of elements that no longer exist in the original graph
    /// and creates copies for original elements that have none.
    /// </summary>
    public virtual void RemoveDeletedElements() {
      // Nodes go first. Removing a node copy also takes its edges, and the edge pass then
      // recreates those edges if their originals still exist.
      removeDeletedNodes();
      removeDeletedEdges();
    }

    void removeDeletedEdges() {
      // A snapshot of the original edges makes each membership test a set lookup.
      ObjectSet origEdges = new ObjectSet(EdgeCount);
      IIterator it = originalGraph.GetEdgeObjects();
      while (it.HasNext) {
        origEdges.Add(it.Next());
      }

      IEdgeCursor edges = GetEdgeCursor();
      while (edges.IsValid) {
        Edge edge = edges.Edge;
        object origEdge = GetOriginalEdge(edge);
        // An edge whose original is gone is removed from the mirror. The cursor advances after the
        // removal.
        if (!origEdges.Contains(origEdge)) {
          RemoveEdge(edge);
        }
        edges.Next();
      }

      IIterator origIt = origEdges.GetIterator();
      while (origIt.HasNext) {
        object origEdge = origIt.Next();
        Edge copy = GetEdgeCopy(origEdge);
        // A copy that was removed from this graph still exists as an object but has a null Graph,
        // so it counts as missing and is created again.
        if (copy == null || copy.Graph == null) {
          CreateEdge(origEdge);
        }
      }
    }

    void removeDeletedNodes() {
      ObjectSet origNodes = new ObjectSet(NodeCount);
      IIterator it = originalGraph.GetNodeObjects();
      while (it.HasNext) {
        origNodes.Add(it.Next());
      }

      INodeCursor nodes = GetNodeCursor();
      while (nodes.IsValid) {
        Node node = nodes.Node;
        object origNode = GetOriginalNode(node);
        if (!origNodes.Contains(origNode)) {
          RemoveNode(node);
        }
        nodes.Next();
      }

      IIterator origIt = origNodes.GetIterator();
      while (origIt.HasNext) {
        object origNode = origIt.Next();
        Node copy = GetNodeCopy(origNode);
        // Removed copies have a null Graph and are recreated. This gives copies whose original
        // came back a fresh node.
        if (copy == null || copy.Graph == null) {
          CreateNode(origNode);
        }
      }
    }

    /// <summary>
    /// Returns the layout of the given node, creating it if necessary.
    /// </summary>
    public override INodeLayout GetLayout(Node v) {
      // Elements created directly on the mirror, not through CreateNode, get an empty layout on
      // first access, so the result is never null.
      INodeLayout layout = (INodeLayout)nodeLayoutMap.Get(v);
      if (layout == null) {
        layout = new NodeLayout();
        nodeLayoutMap.Set(v, layout);
      }
      return layout;
    }

    /// <summary>
    /// Returns the layout of the given edge, creating it if necessary.
    /// </summary>
    public override IEdgeLayout GetLayout(Edge e) {
      IEdgeLayout layout = (IEdgeLayout)edgeLayoutMap.Get(e);
      if (layout == null) {
        layout = new EdgeLayout();
        edgeLayoutMap.Set(e, layout);
      }
      return layout;
    }

    /// <summary>
    /// Returns the label layouts of the given node.
    /// </summary>
    public override INodeLabelLayout[] GetLabelLayout(Node v) {
      // Elements without copied labels get an empty array, so callers can iterate without a null
      // check.
      INodeLabelLayout[] labels = (INodeLabelLayout[])pureNodeLayout.Get(v);
      if (labels == null) {
        labels = new INodeLabelLayout[0];
        pureNodeLayout.Set(v, labels);
      }
      return labels;
    }

    /// <summary>
    /// Returns the label layouts of the given edge.
    /// </summary>
    public override IEdgeLabelLayout[] GetLabelLayout(Edge e) {
      IEdgeLabelLayout[] labels = (IEdgeLabelLayout[])pureEdgeLayout.Get(e);
      if (labels == null) {
        labels = new IEdgeLabelLayout[0];
        pureEdgeLayout.Set(e, labels);
      }
      return labels;
    }

    /// <summary>
    /// Returns the node that owns the given label layout.
    /// </summary>
    public override Node GetFeature(INodeLabelLayout labelLayout) {
      return (Node)nodeLabelOwners.Get(labelLayout);
    }

    /// <summary>
    /// Returns the edge that owns the given label layout.
    /// </summary>
    public override Edge GetFeature(IEdgeLabelLayout labelLayout) {
      return (Edge)edgeLabelOwners.Get(labelLayout);
    }

    /// <summary>
    /// The current layout of this graph, addressed by the elements of the original graph.
    /// </summary>
    public virtual ILayoutDataProvider LayoutForOriginalGraph {
      get {
        // A new view is created on each call. It reads the mirror's current layouts live, so it
        // always shows the latest state.
        return new OriginalLayoutProvider(this);
      }
    }

    /// <summary>
    /// Writes the current layout back to the original layout. This method
    /// has to be called after all layout processes have been invoked on
    /// this layout graph.
    /// </summary>
    public virtual void ApplyLayout() {

      // transfer node layouts

      INodeCursor nodes = GetNodeCursor();

      // Every copy is visited. Copies without an original have a null origNode and are skipped.
      while (nodes.IsValid) {
        Node node = nodes.Node;
        object origNode = nodeInstance.Get(node);
        if (origNode == null) {
          nodes.Next();
          continue;
        }
        INodeLayout layout = GetLayout(node);
        if (layout != null) {
          INodeLayout origNodeLayout = originalLayouter.GetNodeLayout(origNode);
          // The size is set before the location, so the location is applied to the final size.
          origNodeLayout.SetSize(layout.Width, layout.Height);
          origNodeLayout.SetLocation(layout.X, layout.Y);
        }

        INodeLabelLayout[] labels = GetLabelLayout(node);
        if (labels != null) {
          INodeLabelLayout[] origLabelLayout = originalLayouter.GetNodeLabelLayouts(origNode);
          for (int k = 0; k < origLabelLayout.Length; k++) {
            // Only the model parameter of each label is written back. The original box is not
            // touched.
            origLabelLayout[k].ModelParameter = labels[k].ModelParameter;
          }
        }
        nodes.Next();
      }

      // transfer edge layouts

      IEdgeCursor edges = GetEdgeCursor();

      while (edges.IsValid) {
        Edge edge = edges.Edge;
        object origEdge = edgeInstance.Get(edge);
        if (origEdge == null) {
          edges.Next();
          continue;
        }
        IEdgeLayout layout = GetLayout(edge);
        if (layout != null) {
          IEdgeLayout origEdgeLayout = originalLayouter.GetEdgeLayout(origEdge);
          // The end points are written even when the bend count differs.
          origEdgeLayout.SourcePoint = layout.SourcePoint;
          origEdgeLayout.TargetPoint = layout.TargetPoint;
          // With equal counts the bends are moved in place. Otherwise they are cleared and
          // rebuilt. For example, 3 bends on the mirror against 1 on the original leaves the
          // original with exactly those 3.
          if (origEdgeLayout.PointCount() == layout.PointCount()) {
            for (int k = 0; k < layout.PointCount(); k++) {
              Point2D point = layout.GetPoint(k);
              origEdgeLayout.SetPoint(k, point.X, point.Y);
            }
          } else {
            origEdgeLayout.ClearPoints();
            for (int k = 0; k < layout.PointCount(); k++) {
              Point2D point = layout.GetPoint(k);
              origEdgeLayout.AddPoint(point.X, point.Y);
            }
          }
        }

        IEdgeLabelLayout[] labels = GetLabelLayout(edge);
        if (labels != null) {
          IEdgeLabelLayout[] origLayouts = originalLayouter.GetEdgeLabelLayouts(origEdge);
          for (int k = 0; k < origLayouts.Length; k++) {
            // As with nodes, only the label model parameter goes back to the original.
            origLayouts[k].ModelParameter = labels[k].ModelParameter;
          }
        }

        edges.Next();
      }

    }

    /// <summary>
    /// Returns the original node of the given copy.
    /// </summary>
    public virtual object GetOriginalNode(Node v) {
      return nodeInstance.Get(v);
    }

    /// <summary>
    /// Returns the original edge of the given copy.
    /// </summary>
    public virtual object GetOriginalEdge(Edge edge) {
      return edgeInstance.Get(edge);
    }

    /// <summary>
    /// Returns the copy of the given original node.
    /// </summary>
    public virtual Node GetNodeCopy(object origNode) {
      return (Node)revInstance.Get(origNode);
    }

    /// <summary>
    /// Returns the copy of the given original edge.
    /// </summary>
    public virtual Edge GetEdgeCopy(object origEdge) {
      return (Edge)revInstance.Get(origEdge);
    }

    /// <returns>
    /// The original graph this instance has been constructed for.
    /// </returns>
    public virtual IGraphDataProvider OriginalGraph
    {
      get
      {
        return this.originalGraph;
      }
    }

    /// <returns>
    /// The original layout this instance has been constructed for.
    /// </returns>
    public virtual ILayoutDataProvider OriginalLayout
    {
      get
      {
        return this.originalLayouter;
      }
    }

    private sealed class NodeIdProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider {
      private readonly IDataMapReader dp;
      private readonly MirrorGraph graph;
      public NodeIdProvider(MirrorGraph graph, IDataMapReader dp) {
        this.graph = graph;
        this.dp = dp;
      }
      public override object Get(object dataHolder) {
        if (dataHolder is Node) {
          object node = graph.nodeInstance.Get(dataHolder);
          if (node == null) {
            return null;
          }
          // With no original id provider the original object itself is the id. Copies without an
          // original yield null.
          return dp == null ? node : dp.Get(node);
        }
        return null;
      }
    }

    private sealed class EdgeIdProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProvider {
      private readonly IDataMapReader dp;
      private readonly MirrorGraph graph;
      public EdgeIdProvider(MirrorGraph graph, IDataMapReader dp) {
        this.graph = graph;
        this.dp = dp;
      }
      public override object Get(object dataHolder) {
        if (dataHolder is Edge) {
          object e = graph.edgeInstance.Get(dataHolder);
          if (e == null) {
            return null;
          }
          // With no original id provider the original edge object itself is the id.
          return dp == null ? e : dp.Get(e);
        }
        return null;
      }
    }

    private sealed class CopyFactory : GraphCopier.ICopyFactory {
      private readonly MirrorGraph graph;
      public CopyFactory(MirrorGraph graph) {
        this.graph = graph;
      }
      public Node CopyNode(Graph targetGraph, Node originalNode) {
        // The target graph is ignored. Copies are always created in this mirror, from the given
        // element treated as an original.
        return graph.CreateNode(originalNode);
      }
      public Edge CopyEdge(Graph targetGraph, Node newSource, Node newTarget, Edge originalEdge) {
        return graph.CreateEdge(originalEdge);
      }
      public Graph CreateGraph() {
        // The new graph mirrors an empty DefaultLayoutGraph.
        return new MirrorGraph((LayoutGraph)new DefaultLayoutGraph());
      }
      public void PreCopyGraphData(Graph originalGraph, Graph newGraph) {
      }
      public void PostCopyGraphData(Graph originalGraph, Graph newGraph, zaldaNia.jalsaTro.Util.INodeMap nodeMap, zaldaNia.jalsaTro.Util.INodeMap edgeMap) {
      }
    }

    internal class WrappedDataProvider : IDataMapReader
    {
      internal IDataMapReader wrapped;
      private readonly MirrorGraph graph;
      internal WrappedDataProvider(MirrorGraph graph, IDataMapReader wrapped)
      {
        this.graph = graph;
        this.wrapped = wrapped;
      }

      public virtual object Get(object dataHolder)
      {
        object key = ResolveDataHolder(dataHolder);
        if (key != null)
        {
          // The lookup goes to the original data, keyed by the original element of the copy.
          return wrapped.Get(key);
        }
        return null;
      }

      public virtual int GetInt(object dataHolder)
      {
        object key = ResolveDataHolder(dataHolder);
        if (key != null)
        {
          return wrapped.GetInt(key);
        }
        // A copy without an original reads as 0, 0.0 or false in the typed getters below.
        return 0;
      }

      public virtual double GetDouble(object dataHolder)
      {
        object key = ResolveDataHolder(dataHolder);
        if (key != null)
        {
          return wrapped.GetDouble(key);
        }
        return 0.0;
      }

      public virtual bool GetBool(object dataHolder)
      {
        object key = ResolveDataHolder(dataHolder);
        return key != null && wrapped.GetBool(key);
      }

      internal virtual object ResolveDataHolder(object dataHolder)
      {
        if (dataHolder is Node)
        {
          return graph.nodeInstance.Get(dataHolder);
        }
        else if (dataHolder is Edge)
        {
          return graph.edgeInstance.Get(dataHolder);
        }
        else if (dataHolder is INodeLabelLayout)
        {
          return graph.pureNodeLabelLayouts.Get(dataHolder);
        }
        else if (dataHolder is IEdgeLabelLayout)
        {
          return graph.pureEdgeLabelLayouts.Get(dataHolder);
        }
        else
        {
          // Keys that are not graph elements or labels pass through unchanged.
          return dataHolder;
        }
      }
    }

    internal class WrappedDataAcceptor : WrappedDataProvider, IDataSetter
    {
      internal IDataSetter wrappedAcceptor;
      internal WrappedDataAcceptor(MirrorGraph graph, IDataMapReader wrapped) : base(graph, wrapped)
      {
        // This cast only succeeds because initGraphData wraps only providers that implement
        // IDataSetter.
        this.wrappedAcceptor = (IDataSetter)wrapped;
      }

      public virtual void Set(object dataHolder, object value)
      {
        object key = ResolveDataHolder(dataHolder);
        // Writes for elements without an original are dropped silently.
        if (key != null)
        {
          wrappedAcceptor.Set(key, value);
        }
      }

      public virtual void SetInt(object dataHolder, int value)
      {
        object key = ResolveDataHolder(dataHolder);
        if (key != null)
        {
          wrappedAcceptor.SetInt(key, value);
        }
      }

      public virtual void SetDouble(object dataHolder, double value)
      {
        object key = ResolveDataHolder(dataHolder);
        if (key != null)
        {
          wrappedAcceptor.SetDouble(key, value);
        }
      }

      public virtual void SetBool(object dataHolder, bool value)
      {
        object key = ResolveDataHolder(dataHolder);
        if (key != null)
        {
          wrappedAcceptor.SetBool(key, value);
        }
      }
    }

    private sealed class OriginalLayoutProvider : ILayoutDataProvider
    {
      private readonly MirrorGraph graph;
      public OriginalLayoutProvider(MirrorGraph graph)
      {
        this.graph = graph;
      }

      public INodeLayout GetNodeLayout(object node)
      {
        // Original elements without a copy pass a null node to GetLayout.
        return graph.GetLayout((Node)graph.revInstance.Get(node));
      }

      public IEdgeLayout GetEdgeLayout(object edge)
      {
        return graph.GetLayout((Edge)graph.revInstance.Get(edge));
      }

      public INodeLabelLayout[] GetNodeLabelLayouts(object node)
      {
        return graph.GetLabelLayout((Node)graph.revInstance.Get(node));
      }

      public IEdgeLabelLayout[] GetEdgeLabelLayouts(object edge)
      {
        return graph.GetLabelLayout((Edge)graph.revInstance.Get(edge));
      }

      public zaldaNia.jalsaTro.Util.Geom.Rectangle GetBoundingBox()
      {
        return graph.GetBoundingBox();
      }
    }
  }

  /// <summary>
  /// An edge layout that stores its own copy of the bend points and the end points.
  /// </summary>
  public class EdgeLayout : IEdgeLayout
  {
    ObjectList points;
    Point2D sourcePoint;
    Point2D targetPoint;

    /// <summary>
    /// Creates an edge layout without bends whose end points are at the origin.
    /// </summary>
    public EdgeLayout()
    {
      sourcePoint = Point2D.Origin;
      targetPoint = Point2D.Origin;
      // The bend list starts with room for 5 points and grows as needed.
      points = new ObjectList(5);
    }

    /// <summary>
    /// Creates a copy of the given edge layout.
    /// </summary>
    public EdgeLayout(IEdgeLayout layout) : this()
    {
      for (int i = 0; i < layout.PointCount(); i++)
      {
        // The point objects are shared with the source layout, but the list is new, so adding or
        // removing bends here does not change the source. SetPoint always stores a new Point2D.
        points.Add(layout.GetPoint(i));
      }
      sourcePoint = layout.SourcePoint;
      targetPoint = layout.TargetPoint;
    }

    /// <summary>
    /// The number of bend points.
    /// </summary>
    public virtual int PointCount()
    {
      return points.Count;
    }

    /// <summary>
    /// Returns the bend point at the given index.
    /// </summary>
    public virtual Point2D GetPoint(int index)
    {
      return (Point2D)points.Get(index);
    }

    /// <summary>
    /// Replaces the bend point at the given index.
    /// </summary>
    public virtual void SetPoint(int index, double x, double y)
    {
      points.Set(index, new Point2D(x, y));
    }

    /// <summary>
    /// Appends a bend point.
    /// </summary>
    public virtual void AddPoint(double x, double y)
    {
      points.Add(new Point2D(x, y));
    }

    /// <summary>
    /// Removes all bend points.
    /// </summary>
    public virtual void ClearPoints()
    {
      points.Clear();
    }

    /// <summary>
    /// The source end point.
    /// </summary>
    public virtual Point2D SourcePoint
    {
      get
      {
        return sourcePoint;
      }
      set
      {
        sourcePoint = value;
      }
    }

    /// <summary>
    /// The target end point.
    /// </summary>
    public virtual Point2D TargetPoint
    {
      get
      {
        return targetPoint;
      }
      set
      {
        targetPoint = value;
      }
    }
  }

}
