/*
 * Works out which port candidates each edge end may use, and turns them into links between the
 * routing graph and grid cells. ClassifyEdgeSides fills each EdgeCandidate with a port collection
 * for each end. ProcessEdges then matches fixed ports to nearby segments and records bend entries.
 * RouteAllEdges drives both steps and then routes edges one by one in the order PortAssigner
 * returns. CreateSideEdges later reads those collections and bend entries to link an end's grid
 * node to cell nodes, easing its limits step by step when nothing fits. PortCandidateIndex objects
 * in nodePortInfoMap hold per-node side limits that HasFreeSlot and CanPlacePort check against.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Router
{
  public partial class OrthogonalEdgeRouter : RouterBase
  {
    /// <summary>
    /// Must run before any code that reads end collections through e(atSource); ProcessEdges calls
    /// it first. The first pass covers every edge in graphData; the second covers only nodes that
    /// carry PortEntries data.
    /// </summary>
    private void ClassifyEdgeSides()
    {
      IEdgeCursor edgeIterator1 = this.graphData.qetabofqmmnpr();
      while (edgeIterator1.IsValid)
      {
        Edge anEdge = edgeIterator1.Edge;
        EdgeCandidate edgeCandidate = (EdgeCandidate) this.edgeData.Get((object) anEdge);
        // Each end's collection is built in two steps: first from the graph and edge alone, then
        // refined by the overload that also takes the first result. true means the source end and
        // false the target end.
        ICollection collection1 = EdgeSideHelper.a((Graph) this.graphData, anEdge, true);
        collection1 = EdgeSideHelper.a(this.graphData, anEdge, collection1, true);
        ICollection collection2 = EdgeSideHelper.a((Graph) this.graphData, anEdge, false);
        collection2 = EdgeSideHelper.a(this.graphData, anEdge, collection2, false);
        // A self loop has both ends on one node, so the helper gets both collections together.
        // They are made non-null first so it always has lists to work on.
        if (anEdge.SelfLoop)
        {
          if (collection1 == null)
            collection1 = new ObjectList(1);
          if (collection2 == null)
            collection2 = new ObjectList(1);
          EdgeSideHelper.a(this.graphData, anEdge, collection1, collection2);
        }
        edgeCandidate.a(true, collection1);
        edgeCandidate.a(false, collection2);
        edgeIterator1.Next();
      }
      // Without PortEntries data nothing more is done, and the collections from the first pass
      // stand as they are.
      IDataMapReader dataProvider = this.graphData.jhnrddgjtljrbas(PortEntries.NodeDpKey);
      if (dataProvider == null)
        return;
      INodeCursor quickNodeIterator = this.graphData.khrgpfroknjss();
      while (quickNodeIterator.IsValid)
      {
        Node node = quickNodeIterator.Node;
        if (dataProvider.Get((object) node) != null)
        {
          // Creating the index here means HasFreeSlot and CanPlacePort apply limits to this node
          // later; nodes without an index have none.
          PortCandidateIndex portIndex = this.GetOrCreateNodePortInfo(node);
          IEdgeCursor edgeIterator2 = node.qetabofqmmnpr();
          while (edgeIterator2.IsValid)
          {
            Edge edge = edgeIterator2.Edge;
            EdgeCandidate nodeEdgeCandidate = (EdgeCandidate) this.edgeData.Get((object) edge);
            // flag tells which end of the edge touches this node; it is true at the source.
            bool flag = edge.Source.Equals((object) node);
            ICollection collection = nodeEdgeCandidate.e(flag);
            // An end with no fixed or direction-restricted port is given all ports from the node's
            // index instead. This includes an end whose collection is null or empty.
            if (!OrthogonalEdgeRouter.HasMovablePorts(collection))
            {
              nodeEdgeCandidate.a(flag, (ICollection) portIndex.GetAllPorts());
              nodeEdgeCandidate.a(true, flag);
            }
            edgeIterator2.Next();
          }
        }
        quickNodeIterator.Next();
      }
    }
    
    /// <summary>
    /// Returns true as soon as one port is Fixed or lacks at least one of the four compass
    /// directions. Returns false for null, for empty, and for a collection whose ports are all
    /// unfixed and allow North, South, East and West.
    /// </summary>
    private static bool HasMovablePorts(ICollection ports)
    {
      if (ports == null)
        return false;
      if (ports.Empty)
        return false;
      IIterator iterator = ports.soshdlmf();
      while (iterator.HasNext)
      {
        PortInfo portInfo = (PortInfo) iterator.Next();
        if (portInfo.Fixed)
          return true;
        if (!portInfo.frjgclngtaiho(CompassFlags.North) || !portInfo.frjgclngtaiho(CompassFlags.South) || !portInfo.frjgclngtaiho(CompassFlags.East) || !portInfo.frjgclngtaiho(CompassFlags.West))
          return true;
      }
      return false;
    }
    
    /// <summary>
    /// Order matters: ClassifyEdgeSides must fill the end collections before AddEdgeToSide reads
    /// them. Edges in routingGraphView are marked in a temporary edge map, so the second loop
    /// touches only graphData edges outside that view.
    /// </summary>
    private void ProcessEdges()
    {
      this.ClassifyEdgeSides();
      IEdgeMap edgeMap = this.graphData.oimdrdfneblet();
      IEdgeCursor edgeCursor = this.routingGraphView.Edges();
      while (edgeCursor.IsValid)
      {
        Edge edge1 = edgeCursor.Edge;
        this.AddEdgeToSide(edge1, true);
        this.AddEdgeToSide(edge1, false);
        edgeMap.SetBool(edge1, true);
        edgeCursor.Next();
      }
      edgeCursor = this.graphData.qetabofqmmnpr();
      while (edgeCursor.IsValid)
      {
        Edge edge1 = edgeCursor.Edge;
        if (!edgeMap.GetBool(edge1))
        {
          // Edges outside the routing view get no segment matching; at most their single fixed
          // port is flagged.
          this.MarkSideFixed(edge1, true);
          this.MarkSideFixed(edge1, false);
        }
        edgeCursor.Next();
      }
      // The temporary map is handed back to graphData once both loops are done.
      this.graphData.melbhjfaikshsg(edgeMap);
    }
    
    /// <summary>
    /// Only Fixed ports are matched. For each compass direction a port allows, it adds the port
    /// offset to the node's reference coordinate and looks for the nearest segment on that side.
    /// </summary>
    private void AddEdgeToSide(Edge edge, bool atSource)
    {
      EdgeCandidate edgeCandidate = (EdgeCandidate) this.edgeData.Get((object) edge);
      Node node = !atSource ? edge.Target : edge.Source;
      ICollection collection = edgeCandidate.e(atSource);
      PointPath bendEntries = new PointPath();
      if (collection == null || collection.Empty)
        return;
      bool flag = true;
      IIterator iterator = collection.soshdlmf();
      while (iterator.HasNext)
      {
        PortInfo portInfo = (PortInfo) iterator.Next();
        if (!portInfo.Fixed)
        {
          flag = false;
          continue;
        }
        // Side codes are North 1, South 2, East 4, West 8. The search uses the port's own side
        // code, but the edge is registered on the found segment with the opposite code; for
        // example, a North port searches with 1 and registers with 2.
        if (portInfo.frjgclngtaiho(CompassFlags.North))
        {
          // x is esnghqqrop(node) plus XOffset, so 100 with an offset of -15 gives 85.
          double x = this.graphData.esnghqqrop(node) + portInfo.XOffset;
          NodeRouteInfo2 segment = this.FindNearestSegment(node, x, (sbyte) 1);
          if (segment != null)
          {
            ((NodeRouteInfo) (object) segment).a(edge, x, (sbyte) 2, atSource);
            bendEntries.Add((object) new EdgeCandidate.BendEntry(segment, portInfo));
          }
        }
        if (portInfo.frjgclngtaiho(CompassFlags.South))
        {
          double x = this.graphData.esnghqqrop(node) + portInfo.XOffset;
          NodeRouteInfo2 segment = this.FindNearestSegment(node, x, (sbyte) 2);
          if (segment != null)
          {
            ((NodeRouteInfo) (object) segment).a(edge, x, (sbyte) 1, atSource);
            bendEntries.Add((object) new EdgeCandidate.BendEntry(segment, portInfo));
          }
        }
        // East and West use jjdradtjfl and YOffset instead.
        if (portInfo.frjgclngtaiho(CompassFlags.East))
        {
          double y = this.graphData.jjdradtjfl(node) + portInfo.YOffset;
          NodeRouteInfo2 segment = this.FindNearestSegment(node, y, (sbyte) 4);
          if (segment != null)
          {
            ((NodeRouteInfo) (object) segment).a(edge, y, (sbyte) 8, atSource);
            bendEntries.Add((object) new EdgeCandidate.BendEntry(segment, portInfo));
          }
        }
        if (portInfo.frjgclngtaiho(CompassFlags.West))
        {
          double y = this.graphData.jjdradtjfl(node) + portInfo.YOffset;
          NodeRouteInfo2 segment = this.FindNearestSegment(node, y, (sbyte) 8);
          if (segment != null)
          {
            ((NodeRouteInfo) (object) segment).a(edge, y, (sbyte) 4, atSource);
            bendEntries.Add((object) new EdgeCandidate.BendEntry(segment, portInfo));
          }
        }
      }
      // flag stays true only if every port was Fixed. If all were Fixed but no segment was found,
      // the edge goes into createdEdges. If some were not Fixed and none matched, nothing is
      // recorded.
      if (flag && bendEntries.Empty)
      {
        this.createdEdges.Add((object) edge);
        return;
      }
      if (bendEntries.Empty)
        return;
      // Bend entries are kept per end so CreateSideEdges can later link the grid node to the
      // matched segments.
      edgeCandidate.a(atSource, bendEntries);
    }
    
    /// <summary>
    /// Only an end with exactly one port, and that port Fixed, is flagged. Null, multi-port or
    /// unfixed collections leave the candidate unchanged.
    /// </summary>
    private void MarkSideFixed(Edge edge, bool atSource)
    {
      EdgeCandidate edgeCandidate = (EdgeCandidate) this.edgeData.Get((object) edge);
      ICollection collection = edgeCandidate.e(atSource);
      if (collection == null || collection.Count != 1 || !((PortInfo) collection.soshdlmf().Next()).Fixed)
        return;
      edgeCandidate.c(atSource, true);
    }
    
    /// <summary>
    /// Counters and timers are reset on each call, so they reflect only this run. ProcessEdges
    /// finishes before PortAssigner is built, because the assigner receives this router with the
    /// prepared end data.
    /// </summary>
    private void RouteAllEdges()
    {
      this.edgeCount = 0;
      this.badEdgeCount = 0;
      this.dijkstraRunCount = 0;
      this.dijkstraTimer = new PathBuilder(false);
      this.allEdgesTimer = new PathBuilder();
      this.ProcessEdges();
      PortAssigner portAssigner = new PortAssigner(this.graphData, this.routingGraphView, this);
      // Edges are routed one at a time in the order of the list returned here.
      EdgeList edgeList = portAssigner.a();
      IEdgeCursor edgeIterator = edgeList.Edges();
      while (edgeIterator.IsValid)
      {
        Edge edge = edgeIterator.Edge;
        this.RouteEdge(edge);
        edgeIterator.Next();
      }
      this.allEdgesTimer.e();
    }
    
    /// <summary>
    /// Returns the edges that link gridNode, the routing node for this end of edge, to grid cell
    /// nodes. Each new edge made from a bend entry is stored in portRegistry with its PortInfo, so
    /// the chosen port can be found from the edge.
    /// </summary>
    private EdgeList CreateSideEdges(Edge edge, Node node, Node gridNode, bool atSource)
    {
      EdgeList edgeList = new EdgeList();
      EdgeCandidate edgeCandidate = (EdgeCandidate) this.edgeData.Get((object) edge);
      ICollection collection1 = edgeCandidate.e(atSource);
      // With no port candidates the end may use whole sides. Orientation 2 gives the West and East
      // groups (dbz, dcb), orientation 1 gives the North and South groups (dbv, dbx), and any
      // other value falls back to AddEdgesBetween.
      if (collection1 == null || collection1.Empty)
      {
        if (this.orientation == (sbyte) 2)
        {
          EdgeInfo edgeInfo = (EdgeInfo) this.groupMap.Get((object) node);
          this.AddGridEdges(edgeInfo.dbz, gridNode, edgeList, (PortInfo) null);
          this.AddGridEdges(edgeInfo.dcb, gridNode, edgeList, (PortInfo) null);
        }
        else if (this.orientation == (sbyte) 1)
        {
          EdgeInfo edgeInfo = (EdgeInfo) this.groupMap.Get((object) node);
          this.AddGridEdges(edgeInfo.dbv, gridNode, edgeList, (PortInfo) null);
          this.AddGridEdges(edgeInfo.dbx, gridNode, edgeList, (PortInfo) null);
        }
        else
          this.AddEdgesBetween(node, gridNode, edgeList);
      }
      else
      {
        // Orientation 3 runs both this block and the horizontal one below.
        if (this.orientation == (sbyte) 1 || this.orientation == (sbyte) 3)
        {
          // targetAbove holds when the target ends before the source begins on this axis. A target
          // at 0 with extent 30 and a source at 50 gives 30 < 50, so it is true. Nodes that
          // overlap on this axis make both flags false, and the block adds nothing.
          bool targetAbove = this.graphData.hkab(edge.Target) + this.graphData.lksofokrf(edge.Target) < this.graphData.hkab(edge.Source);
          bool sourceAbove = this.graphData.hkab(edge.Source) + this.graphData.lksofokrf(edge.Source) < this.graphData.hkab(edge.Target);
          // At the source end the edge heads north when the target lies before it. At the target
          // end the roles swap, so toNorth uses sourceAbove.
          bool toNorth = atSource ? targetAbove : sourceAbove;
          bool toSouth = atSource ? sourceAbove : targetAbove;
          if (toNorth || toSouth)
          {
            PointPath verticalBends = edgeCandidate.b(atSource);
            if (verticalBends != null)
            {
              ICursor verticalCursor = verticalBends.Cursor();
              while (verticalCursor.IsValid)
              {
                EdgeCandidate.BendEntry entry = (EdgeCandidate.BendEntry) verticalCursor.Current;
                // A fixed-port entry is linked only if its port faces the way the edge heads and
                // CanPlacePort still has room for it.
                if ((toNorth && entry.b.frjgclngtaiho(CompassFlags.North) || toSouth && entry.b.frjgclngtaiho(CompassFlags.South)) && this.CanPlacePort(node, entry))
                {
                  Node cellNode = (Node) this.gridRouter.Get(entry.a);
                  Edge newEdge = this.graph.CreateEdge(gridNode, cellNode);
                  this.portRegistry.Put(newEdge, entry.b);
                  edgeList.Add((object) newEdge);
                }
                verticalCursor.Next();
              }
            }
            EdgeInfo edgeInfo = (EdgeInfo) this.groupMap.Get((object) node);
            IIterator iterator = collection1.soshdlmf();
            while (iterator.HasNext)
            {
              PortInfo portInfo = (PortInfo) iterator.Next();
              if (portInfo.Fixed)
                continue;
              // Because of the else-if, a port allowing both North and South is linked to at most
              // one of them, with North taken first when it qualifies.
              if (toNorth && portInfo.frjgclngtaiho(CompassFlags.North) && this.HasFreeSlot(node, 1))
                this.AddGridEdges(edgeInfo.dbv, gridNode, edgeList, portInfo);
              else if (toSouth && portInfo.frjgclngtaiho(CompassFlags.South) && this.HasFreeSlot(node, 2))
                this.AddGridEdges(edgeInfo.dbx, gridNode, edgeList, portInfo);
            }
          }
        }
        if (this.orientation == (sbyte) 2 || this.orientation == (sbyte) 3)
        {
          // This repeats the test above on the ffaj and aqqlphgj axis, choosing between West (code
          // 8, dbz) and East (code 4, dcb).
          bool targetLeft = this.graphData.ffaj(edge.Target) + this.graphData.aqqlphgj(edge.Target) < this.graphData.ffaj(edge.Source);
          bool sourceLeft = this.graphData.ffaj(edge.Source) + this.graphData.aqqlphgj(edge.Source) < this.graphData.ffaj(edge.Target);
          bool toWest = atSource ? targetLeft : sourceLeft;
          bool toEast = atSource ? sourceLeft : targetLeft;
          if (toWest || toEast)
          {
            PointPath horizontalBends = edgeCandidate.b(atSource);
            if (horizontalBends != null)
            {
              ICursor horizontalCursor = horizontalBends.Cursor();
              while (horizontalCursor.IsValid)
              {
                EdgeCandidate.BendEntry entry = (EdgeCandidate.BendEntry) horizontalCursor.Current;
                if ((toWest && entry.b.frjgclngtaiho(CompassFlags.West) || toEast && entry.b.frjgclngtaiho(CompassFlags.East)) && this.CanPlacePort(node, entry))
                {
                  Node cellNode = (Node) this.gridRouter.Get(entry.a);
                  Edge newEdge = this.graph.CreateEdge(gridNode, cellNode);
                  this.portRegistry.Put(newEdge, entry.b);
                  edgeList.Add((object) newEdge);
                }
                horizontalCursor.Next();
              }
            }
            EdgeInfo edgeInfo = (EdgeInfo) this.groupMap.Get((object) node);
            IIterator iterator = collection1.soshdlmf();
            while (iterator.HasNext)
            {
              PortInfo portInfo = (PortInfo) iterator.Next();
              if (portInfo.Fixed)
                continue;
              if (toWest && portInfo.frjgclngtaiho(CompassFlags.West) && this.HasFreeSlot(node, 8))
                this.AddGridEdges(edgeInfo.dbz, gridNode, edgeList, portInfo);
              else if (toEast && portInfo.frjgclngtaiho(CompassFlags.East) && this.HasFreeSlot(node, 4))
                this.AddGridEdges(edgeInfo.dcb, gridNode, edgeList, portInfo);
            }
          }
        }
        // This is the first fallback, used when no direction-matched link was made. Every bend
        // entry that passes CanPlacePort, and every unfixed port direction with a free slot, is
        // linked regardless of where the other node lies. allEntries is filled only here, which is
        // enough because the next fallback runs only after this one.
        PointPath allEntries = new PointPath();
        if (edgeList.Empty)
        {
          PointPath bends = edgeCandidate.b(atSource);
          if (bends != null)
          {
            ICursor cursor = bends.Cursor();
            while (cursor.IsValid)
            {
              EdgeCandidate.BendEntry entry = (EdgeCandidate.BendEntry) cursor.Current;
              allEntries.Add((object) entry);
              if (this.CanPlacePort(node, entry))
              {
                Node cellNode = (Node) this.gridRouter.Get(entry.a);
                Edge newEdge = this.graph.CreateEdge(gridNode, cellNode);
                this.portRegistry.Put(newEdge, entry.b);
                edgeList.Add((object) newEdge);
              }
              cursor.Next();
            }
          }
          EdgeInfo edgeInfo = (EdgeInfo) this.groupMap.Get((object) node);
          IIterator iterator = collection1.soshdlmf();
          while (iterator.HasNext)
          {
            PortInfo portInfo = (PortInfo) iterator.Next();
            if (portInfo.Fixed)
              continue;
            if (portInfo.frjgclngtaiho(CompassFlags.North) && this.HasFreeSlot(node, 1))
              this.AddGridEdges(edgeInfo.dbv, gridNode, edgeList, portInfo);
            if (portInfo.frjgclngtaiho(CompassFlags.South) && this.HasFreeSlot(node, 2))
              this.AddGridEdges(edgeInfo.dbx, gridNode, edgeList, portInfo);
            if (portInfo.frjgclngtaiho(CompassFlags.West) && this.HasFreeSlot(node, 8))
              this.AddGridEdges(edgeInfo.dbz, gridNode, edgeList, portInfo);
            if (portInfo.frjgclngtaiho(CompassFlags.East) && this.HasFreeSlot(node, 4))
              this.AddGridEdges(edgeInfo.dcb, gridNode, edgeList, portInfo);
          }
        }
        // This is the last fallback: all bend entries and all unfixed port directions are linked
        // with no capacity check, so side limits no longer block any candidate.
        if (edgeList.Empty)
        {
          ICursor entryCursor = allEntries.Cursor();
          while (entryCursor.IsValid)
          {
            EdgeCandidate.BendEntry entry = (EdgeCandidate.BendEntry) entryCursor.Current;
            Node cellNode = (Node) this.gridRouter.Get(entry.a);
            Edge newEdge = this.graph.CreateEdge(gridNode, cellNode);
            this.portRegistry.Put(newEdge, entry.b);
            edgeList.Add((object) newEdge);
            entryCursor.Next();
          }
          EdgeInfo edgeInfo = (EdgeInfo) this.groupMap.Get((object) node);
          IIterator iterator = collection1.soshdlmf();
          while (iterator.HasNext)
          {
            PortInfo portInfo = (PortInfo) iterator.Next();
            if (portInfo.Fixed)
              continue;
            if (portInfo.frjgclngtaiho(CompassFlags.North))
              this.AddGridEdges(edgeInfo.dbv, gridNode, edgeList, portInfo);
            if (portInfo.frjgclngtaiho(CompassFlags.South))
              this.AddGridEdges(edgeInfo.dbx, gridNode, edgeList, portInfo);
            if (portInfo.frjgclngtaiho(CompassFlags.West))
              this.AddGridEdges(edgeInfo.dbz, gridNode, edgeList, portInfo);
            if (portInfo.frjgclngtaiho(CompassFlags.East))
              this.AddGridEdges(edgeInfo.dcb, gridNode, edgeList, portInfo);
          }
        }
      }
      // With prefer-middle, balanced, or short paths that allow crossing, the links go to
      // DistributeEdgesAroundNode with 1.0 and 0.5. Otherwise they go to SetEdgeValues with 1.0.
      if (this.isPreferMiddle || this.isPreferShortPath && this.allowCrossing || this.isBalanced)
        this.DistributeEdgesAroundNode(edgeList, node, gridNode, edge, 1.0, 0.5);
      else
        this.SetEdgeValues(edgeList, 1.0);
      return edgeList;
    }
    
    /// <summary>
    /// True when the end points' a coordinates differ by less than tolerance; for example, 10 and
    /// 10.3 with tolerance 0.5 gives true.
    /// </summary>
    private static bool IsNearlyVertical(LineSegment segment, double tolerance)
    {
      return Math.Abs(segment.FirstEndPoint.a - segment.SecondEndPoint.a) < tolerance;
    }
    
    /// <summary>
    /// Compares b when vertical and a otherwise. The test is strict, so equal coordinates give
    /// false.
    /// </summary>
    private static bool IsSegmentOrdered(LineSegment segment, bool vertical)
    {
      return vertical ? segment.FirstEndPoint.b < segment.SecondEndPoint.b : segment.FirstEndPoint.a < segment.SecondEndPoint.a;
    }
    
    /// <summary>
    /// side is one of the codes 1, 2, 4 or 8. A node without a PortCandidateIndex has no limit.
    /// Otherwise a slot is free while the effective connection count exceeds the cells recorded for
    /// that side: 3 against 2 is true, and 3 against 3 is false.
    /// </summary>
    private bool HasFreeSlot(Node node, int side)
    {
      PortCandidateIndex portIndex = (PortCandidateIndex) this.nodePortInfoMap.Get((object) node);
      if (portIndex == null)
        return true;
      return portIndex.GetEffectiveConnectionCount(side) > portIndex.GetPortCells(side).Count;
    }
    
    /// <summary>
    /// An unfixed port needs only a free slot on its Direction side. A fixed port counts the
    /// recorded cells on that side whose Point2D.fannjaeq value against the port offset is below
    /// 2.0. It fails once that count reaches the port's capacity, so capacity 2 fails at the second
    /// such cell.
    /// </summary>
    private bool CanPlacePort(Node node, EdgeCandidate.BendEntry entry)
    {
      PortInfo portInfo = entry.b;
      if (portInfo.Fixed)
      {
        PortCandidateIndex portIndex = (PortCandidateIndex) this.nodePortInfoMap.Get((object) node);
        if (portIndex == null)
          return true;
        PointPath cells = portIndex.GetPortCells((int) portInfo.Direction);
        int capacity = portIndex.GetConnectionCount(portInfo.XOffset, portInfo.YOffset);
        // A capacity of -1 is treated as a single connection, allowed only while the side still
        // has a free slot.
        if (capacity == -1)
        {
          if (!this.HasFreeSlot(node, (int) portInfo.Direction))
            return false;
          capacity = 1;
        }
        int count = 0;
        ICursor cursor = cells.Cursor();
        while (cursor.IsValid)
        {
          Point2D point = (Point2D) cursor.Current;
          if (Point2D.fannjaeq(point.a, point.b, portInfo.XOffset, portInfo.YOffset) < 2.0)
          {
            ++count;
            if (count >= capacity)
              return false;
          }
          cursor.Next();
        }
        return true;
      }
      return this.HasFreeSlot(node, (int) portInfo.Direction);
    }
    
    /// <summary>
    /// Creates the index once per node and caches it in nodePortInfoMap. It is built from the
    /// node's PortEntries when the data provider has them, and is otherwise empty.
    /// </summary>
    private PortCandidateIndex GetOrCreateNodePortInfo(Node node)
    {
      if (this.nodePortInfoMap.Get((object) node) == null)
      {
        IDataMapReader dataProvider = this.graphData.jhnrddgjtljrbas(PortEntries.NodeDpKey);
        this.nodePortInfoMap.Set((object) node, dataProvider == null || dataProvider.Get((object) node) == null ? (object) new PortCandidateIndex() : (object) new PortCandidateIndex((PortEntries) dataProvider.Get((object) node)));
      }
      return (PortCandidateIndex) this.nodePortInfoMap.Get((object) node);
    }
  }
}
