using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;
using ys = zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
  /// <summary>
  ///	Layout stage that replaces the bends of edges by small dummy nodes, applies
  ///	the core layouter to the resulting graph and afterwards turns the dummy
  ///	nodes back into bends of the original edges.
  /// </summary>
  public class BendToDummyNodeConverter : jiaikkgieral
  {
    private ILayoutStage coreLayouter;
    private double dummyNodeSize;
    /// <summary>
    /// Edges for which this provider returns false keep their bends; if no provider is registered,
    /// every edge is converted.
    /// </summary>
    public static readonly object ScopeDpKey = "y.layout.BendConverter#SCOPE_DPKEY";

    private IDataAccessor sourcePortConstraints;
    private IDataAccessor targetPortConstraints;
    private IDataAccessor targetGroupIds;
    private IDataAccessor sourceGroupIds;
    private IDataAccessor selectedEdges;
    private DataMap segmentToOriginalEdge;
    private DataMap edgeToDummyNodes;

    private bool adoptSelection;

    private bool adoptPortConstraints;

    private bool adoptEdgeGroups;

    internal object selectedEdgesKey;

    /// <summary>
    ///	Equivalent to <code>BendToDummyNodeConverter(1.0)</code>.
    /// </summary>
    public BendToDummyNodeConverter() : this(1d)
    {
    }

    /// <summary>
    ///	Creates a new instance with the specified dummy node size.
    /// </summary>
    /// <param name = "size">The size of the dummy nodes that replace the bends.</param>
    public BendToDummyNodeConverter(double size)
    {
      if (size < 0)
      {
        throw new System.ArgumentException("Size must be non-negative");
      }

      dummyNodeSize = size;
      adoptSelection = true;
      adoptPortConstraints = true;
      adoptEdgeGroups = true;

      selectedEdgesKey = LayouterKeys.SelectedEdgesDpKey;
    }

    public virtual bool eatfoodem(LayoutGraph graph)
    {
      return coreLayouter == null || coreLayouter.eatfoodem(graph);
    }

    /// <summary>
    ///	Replaces the bends by dummy nodes, applies the core layouter and
    ///	restores the bends afterwards. Does nothing if no core layouter is set.
    /// </summary>
    /// <param name="graph">the graph to process</param>
    public virtual void PerformLayout(LayoutGraph graph)
    {
      // Without a core layouter the graph is left untouched, with no dummy nodes created.
      if (coreLayouter != null)
      {
        ReplaceBendsWithDummyNodes(graph);
        coreLayouter.PerformLayout(graph);
        RestoreBends(graph);
      }
    }

    /// <summary>	Replaces the bends of the edges of the specified graph by dummy nodes. </summary>
    /// <param name = "graph" > the graph that is being processed</param>
    protected virtual void ReplaceBendsWithDummyNodes(LayoutGraph graph)
    {
      edgeToDummyNodes = new HashMapping();
      segmentToOriginalEdge = new HashMapping();

      IDataAccessor scopes = graph.ibgjntbabpkspnk(ScopeDpKey);

      for (ys.catmolopqhi ite = graph.ogaojdoselrcr(); ite.Ok; ite.Next())
      {
        Edge orig = ite.Edge;

        if (scopes != null && !scopes.GetBool(orig))
        {
          continue;
        }

        dlnsbikeset newPts = graph.GetEdgeLayout(orig);

        // Edges without bends are skipped; they stay in the graph and do not appear in either map.
        if (newPts.GetPointCount() <= 0)
        {
          continue;
        }

        NodeList dummyNodes = new NodeList();
        // The map keys are the original edges, which are reinserted during restore so that the
        // same objects are reused.
        this.edgeToDummyNodes.Put(orig, dummyNodes);

        Node last = orig.Source;
        for (int ptcount = 0; ptcount < newPts.GetPointCount(); ptcount++)
        {
          Point2D pt = newPts.GetPoint(ptcount);

          Node node = graph.agiigfnmdc();

          INodeLayout info = graph.GetNodeLayout(node);
          dummyNodes.Add(node);
          info.SetSize(dummyNodeSize, dummyNodeSize);

          // The location is the node's upper-left corner, so subtracting half the size centers the
          // dummy node on the bend point.
          info.SetLocation(pt.XValue - dummyNodeSize * 0.5, pt.YValue - dummyNodeSize * 0.5);

          Edge newEdge = graph.CreateEdge(last, node);
          segmentToOriginalEdge.Put(newEdge, orig);

          last = node;
        }

        Edge newEdge2 = graph.CreateEdge(last, orig.Target);
        segmentToOriginalEdge.Put(newEdge2, orig);
        dlnsbikeset edgePts = graph.GetEdgeLayout(newEdge2);
        // The end points of the original edge are copied onto the first and last segments so that
        // the port positions survive the core layout.
        edgePts.TargetPoint = newPts.TargetPoint;

        Edge firstEdge = dummyNodes.FirstNode().FirstInEdge;
        dlnsbikeset firstEdgePts = graph.GetEdgeLayout(firstEdge);
        firstEdgePts.SourcePoint = newPts.SourcePoint;

        OnChainCreated(graph, orig, dummyNodes);

        // The original edge is hidden rather than removed, so it can be brought back in
        // RestoreBends.
        graph.hpip(orig);
      }

      // port constraints, edge groups and selection of the original edges are
      // passed on to the new edges
      sourcePortConstraints = graph.ibgjntbabpkspnk(ConverterDataKeys.SourcePortConstraintDpKey);
      // The original data providers are stored in fields first and replaced by wrappers;
      // RestoreBends reinstalls the stored ones, so the two methods must always be called as a
      // pair.
      if (sourcePortConstraints != null && AdoptPortConstraints)
      {
        IDataAccessor sourcePortCptor = new SourcePortConstraintProvider(this);
        graph.jbdmqjojorqbgle(ConverterDataKeys.SourcePortConstraintDpKey, sourcePortCptor);
      }

      targetPortConstraints = graph.ibgjntbabpkspnk(ConverterDataKeys.TargetPortConstraintDpKey);
      if (targetPortConstraints != null && AdoptPortConstraints)
      {
        IDataAccessor targetPortCptor = new TargetPortConstraintProvider(this);
        graph.jbdmqjojorqbgle(ConverterDataKeys.TargetPortConstraintDpKey, targetPortCptor);
      }

      sourceGroupIds = graph.ibgjntbabpkspnk(ConverterDataKeys.SourceGroupIdDpKey);
      if (sourceGroupIds != null && AdoptEdgeGroups)
      {
        IDataAccessor sourceGroupIdCptor = new SourceGroupIdProvider(this);
        graph.jbdmqjojorqbgle(ConverterDataKeys.SourceGroupIdDpKey, sourceGroupIdCptor);
      }

      targetGroupIds = graph.ibgjntbabpkspnk(ConverterDataKeys.TargetGroupIdDpKey);
      if (targetGroupIds != null && AdoptEdgeGroups)
      {
        IDataAccessor targetGroupIdCptor = new TargetGroupIdProvider(this);
        graph.jbdmqjojorqbgle(ConverterDataKeys.TargetGroupIdDpKey, targetGroupIdCptor);
      }

      selectedEdges = graph.ibgjntbabpkspnk(SelectedEdgesDpKey);
      if (selectedEdges != null && AdoptSelection)
      {
        IDataAccessor selectedCptor = new SelectedEdgesProvider(this);
        graph.jbdmqjojorqbgle(SelectedEdgesDpKey, selectedCptor);
      }
    }

    /// <summary>	Turns the dummy nodes of the specified graph back into bends.</summary>
    protected virtual void RestoreBends(LayoutGraph graph)
    {
      // This expects the state built by ReplaceBendsWithDummyNodes; calling it without that state
      // fails on the null map.
      DataMap newEdgeToBendsMap = this.edgeToDummyNodes;

      IIterator it = newEdgeToBendsMap.omscirag().GetIterator();
      while (it.HasNext)
      {
        IMapEntry entry = (IMapEntry)it.Next();
        Edge newEdge = (Edge)entry.Key;
        // The end points are read from the chain before the dummy nodes are removed, because
        // removing them also deletes the segments.
        graph.ordqbb(newEdge);

        dlnsbikeset bends = graph.GetEdgeLayout(entry.Key);

        NodeList dummyNodes = (NodeList)entry.Value;

        DoublyLinkedList newBends = new DoublyLinkedList();
        Node dummyFirst = dummyNodes.FirstNode();
        Node dummyLast = dummyNodes.LastNode();
        Edge firstEdge = dummyFirst.FirstInEdge;
        Point2D p1 = graph.GetEdgeLayout(dummyLast.FirstOutEdge).TargetPoint;
        Point2D p2 = graph.GetEdgeLayout(dummyFirst.FirstInEdge).SourcePoint;

        // The new bend list is built from the bends of the first segment, then for each dummy node
        // its center followed by the bends of its outgoing segment, which keeps any bends the core
        // layouter added.
        newBends.AppendAll(graph.atltmpskekko(firstEdge));

        for (INodeCursor nc = dummyNodes.Nodes(); nc.Ok; nc.Next())
        {
          Node dummyNode = nc.Node;
          INodeLayout info = graph.GetNodeLayout(dummyNode);

          newBends.Add(new Point2D(info.X + 0.5 * info.Width, info.Y + 0.5 * info.Height));

          Edge last = dummyNode.FirstOutEdge;
          newBends.AppendAll(graph.atltmpskekko(last));

          graph.RemoveNode(dummyNode);
        }

        bends.SourcePoint = p2;
        bends.TargetPoint = p1;
        graph.ddgfpnigc(newEdge, newBends);
      }

      object selectionKey = SelectedEdgesDpKey;
      // The wrapper is removed even when none was installed, and the original provider is put back
      // only if one existed.
      graph.qnrdpottoepjanmomc(selectionKey);
      if (selectedEdges != null)
      {
        graph.jbdmqjojorqbgle(selectionKey, selectedEdges);
      }
      selectedEdges = null;

      graph.qnrdpottoepjanmomc(ConverterDataKeys.SourcePortConstraintDpKey);
      if (sourcePortConstraints != null)
      {
        graph.jbdmqjojorqbgle(ConverterDataKeys.SourcePortConstraintDpKey, sourcePortConstraints);
      }
      sourcePortConstraints = null;

      graph.qnrdpottoepjanmomc(ConverterDataKeys.TargetPortConstraintDpKey);
      if (targetPortConstraints != null)
      {
        graph.jbdmqjojorqbgle(ConverterDataKeys.TargetPortConstraintDpKey, targetPortConstraints);
      }
      targetPortConstraints = null;

      graph.qnrdpottoepjanmomc(ConverterDataKeys.SourceGroupIdDpKey);
      if (sourceGroupIds != null)
      {
        graph.jbdmqjojorqbgle(ConverterDataKeys.SourceGroupIdDpKey, this.sourceGroupIds);
      }
      sourceGroupIds = null;

      graph.qnrdpottoepjanmomc(ConverterDataKeys.TargetGroupIdDpKey);
      if (targetGroupIds != null)
      {
        graph.jbdmqjojorqbgle(ConverterDataKeys.TargetGroupIdDpKey, targetGroupIds);
      }
      targetGroupIds = null;

      // Clearing the maps ends the wrappers' validity; they must not be queried after this point.
      segmentToOriginalEdge = null;
      this.edgeToDummyNodes = null;
    }

    private bool IsFirstSegment(Edge edge, DataMap segmentMap)
    {
      // Dummy nodes are never the source of an original edge, so a segment is the first of its
      // chain exactly when it starts at the source of its original edge.
      return edge.Source == ((Edge)segmentMap.Get(edge)).Source;
    }

    private bool IsLastSegment(Edge edge, DataMap segmentMap)
    {
      // Dummy nodes are never the target of an original edge, so a segment is the last of its
      // chain exactly when it ends at the target of its original edge.
      return edge.Target == ((Edge)segmentMap.Get(edge)).Target;
    }

    /// <summary>
    ///	Gets or sets the core layouter that should be applied to the
    ///	graph with dummy nodes.
    /// </summary>
    /// <value>
    ///	The core layouter.
    /// </value>
    public virtual ILayoutStage CoreLayouter
    {
      get
      {
        return coreLayouter;
      }

      set
      {
        coreLayouter = value;
      }
    }

    /// <summary>
    ///	Gets or sets whether or not edge group assignments will be mapped appropriately
    /// </summary>
    /// <value>
    ///	<code>true</code>, if edge group ids of the original edges are passed on to the new edges, <code>false</code> otherwise
    ///</value>
    public virtual bool AdoptEdgeGroups
    {
      get
      {
        return this.adoptEdgeGroups;
      }

      set
      {
        this.adoptEdgeGroups = value;
      }
    }

    /// <summary>
    ///	Gets or sets whether or not port constraints will be mapped appropriately
    /// </summary>
    /// <value>
    ///	<code>true</code>, if port constraints of the original edges are passed on to the new edges, <code>false</code> otherwise.
    ///</value>
    public virtual bool AdoptPortConstraints
    {
      get
      {
        return this.adoptPortConstraints;
      }

      set
      {
        this.adoptPortConstraints = value;
      }
    }

    /// <summary>
    ///	Gets or sets whether or not the selection state of edges will be mapped appropriately
    /// </summary>
    /// <value>
    ///	<code>true</code>, if the selection state of the original edges is passed on to the new edges, <code>false</code> otherwise
    ///</value>
    /// <seealso cref="SelectedEdgesDpKey">
    ///	SelectedEdgesDpKey
    /// </seealso>
    public virtual bool AdoptSelection
    {
      get
      {
        return this.adoptSelection;
      }

      set
      {
        this.adoptSelection = value;
      }
    }

    /// <summary>
    ///	Called once for each edge whose bends have been replaced by a chain
    ///	of dummy nodes.
    /// </summary>
    /// <param name="graph">the layout graph to process</param>
    /// <param name="e">the original edge that has been replaced</param>
    /// <param name="dummyNodes">a list of newly created dummy nodes</param>
    protected virtual void OnChainCreated(LayoutGraph graph, Edge e, NodeList dummyNodes)
    {
    }

    /// <summary>	Gets or sets the data provider key which provides information about
    ///	selected edges.
    ///	</summary>
    /// <seealso cref="AdoptSelection">
    ///	AdoptSelection
    /// </seealso>
    public virtual object SelectedEdgesDpKey
    {
      get
      {
        return selectedEdgesKey;
      }
      set
      {
        if (value == null)
          throw new System.ArgumentException("null");
        selectedEdgesKey = value;
      }
    }



    #region Nested type: SourcePortConstraintProvider

    private sealed class SourcePortConstraintProvider : DataAccessor
    {
      private readonly BendToDummyNodeConverter owner;

      public SourcePortConstraintProvider(BendToDummyNodeConverter owner)
      {
        this.owner = owner;
      }

      /// <summary>
      /// Source-side data belongs only on the first segment of a chain; the other segments return
      /// null, and edges that were never split fall back to their own value.
      /// </summary>
      public override object Get(object o)
      {
        object originalEdge = this.owner.segmentToOriginalEdge.Get(o);
        if (originalEdge != null)
        {
          Edge edge = (Edge)o;
          if (this.owner.IsFirstSegment(edge, this.owner.segmentToOriginalEdge))
          {
            return this.owner.sourcePortConstraints.Get(originalEdge);
          }
        }
        else
        {
          return this.owner.sourcePortConstraints.Get(o);
        }
        return null;
      }
    }

    #endregion



    #region Nested type: TargetPortConstraintProvider

    private sealed class TargetPortConstraintProvider : DataAccessor
    {
      private readonly BendToDummyNodeConverter owner;

      public TargetPortConstraintProvider(BendToDummyNodeConverter owner)
      {
        this.owner = owner;
      }

      public override object Get(object o)
      {
        object originalEdge = this.owner.segmentToOriginalEdge.Get(o);
        if (originalEdge != null)
        {
          Edge edge = (Edge)o;
          if (this.owner.IsLastSegment(edge, this.owner.segmentToOriginalEdge))
          {
            return this.owner.targetPortConstraints.Get(originalEdge);
          }
        }
        else
        {
          return this.owner.targetPortConstraints.Get(o);
        }
        return null;
      }
    }

    #endregion



    #region Nested type: SourceGroupIdProvider

    private sealed class SourceGroupIdProvider : DataAccessor
    {
      private readonly BendToDummyNodeConverter owner;

      public SourceGroupIdProvider(BendToDummyNodeConverter owner)
      {
        this.owner = owner;
      }

      public override object Get(object o)
      {
        object sourceGroup = this.owner.segmentToOriginalEdge.Get(o);
        if (sourceGroup != null)
        {
          Edge edge = (Edge)o;
          if (this.owner.IsFirstSegment(edge, this.owner.segmentToOriginalEdge))
          {
            return this.owner.sourceGroupIds.Get(sourceGroup);
          }
        }
        else
        {
          return this.owner.sourceGroupIds.Get(o);
        }
        return null;
      }
    }

    #endregion



    #region Nested type: TargetGroupIdProvider

    private sealed class TargetGroupIdProvider : DataAccessor
    {
      private readonly BendToDummyNodeConverter owner;

      public TargetGroupIdProvider(BendToDummyNodeConverter owner)
      {
        this.owner = owner;
      }

      public override object Get(object o)
      {
        object targetGroup = this.owner.segmentToOriginalEdge.Get(o);
        if (targetGroup != null)
        {
          Edge edge = (Edge)o;
          if (this.owner.IsLastSegment(edge, this.owner.segmentToOriginalEdge))
          {
            return this.owner.targetGroupIds.Get(targetGroup);
          }
        }
        else
        {
          return this.owner.targetGroupIds.Get(o);
        }
        return null;
      }
    }

    #endregion



    #region Nested type: SelectedEdgesProvider

    private sealed class SelectedEdgesProvider : DataAccessor
    {
      private readonly BendToDummyNodeConverter owner;

      public SelectedEdgesProvider(BendToDummyNodeConverter owner)
      {
        this.owner = owner;
      }

      /// <summary>
      /// Every segment of a chain inherits the selection state of its original edge.
      /// </summary>
      public override bool GetBool(object o)
      {
        object o2 = this.owner.segmentToOriginalEdge.Get(o);
        if (o2 == null)
        {
          return this.owner.selectedEdges.GetBool(o);
        }
        else
        {
          return this.owner.selectedEdges.GetBool(o2);
        }
      }
    }

    #endregion
  }
}
