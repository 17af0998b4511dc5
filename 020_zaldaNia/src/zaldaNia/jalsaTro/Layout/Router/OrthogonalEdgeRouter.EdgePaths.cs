/*
 * Routes one edge at a time over a grid graph and records which node sides its ends occupy.
 * RouteEdge adds two temporary terminal nodes and calls FindPath, which links both ends into the
 * grid and calls SearchPath. SearchPath repeats a shortest-route search until ValidatePath accepts
 * the points. When no path is found, FindPath may coarsen the grid and rebuild it, and RouteEdge
 * may retry under other orientations before it falls back to a straight line. SetPortSides and
 * ClearPortSides must see the same path, because both derive the side codes from its first and
 * last segments.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;
using System;
using zaldaNia.jalsaTro.Algorithms;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router
{
  public partial class OrthogonalEdgeRouter : RouterBase
  {
    /// <summary>
    /// Side codes are taken from the path's first segment at the source and from the segment at
    /// Length()-2 at the target. The target codes mirror the source codes: a forward horizontal
    /// segment gives 2 at the source but 1 at the target, and a forward vertical segment gives 4 at
    /// the source but 8 at the target.
    /// </summary>
    private void SetPortSides(Edge A_0, EdgeLayout A_1)
    {
      Polyline cs=A_1.GetPath(A_0);
      PortCandidateIndex cy=GetPortCandidateIndex(A_0.Source);
      LineSegment dn=cs.GetSegment(0);
      CellCursor dp;
      if(IsHorizontal(dn, OrthogonalEdgeRouter.Epsilon))
      {
        dp=PointsForward(dn, true)?cy.AddPortCell(A_1.GetSourcePoint(A_0), 2):cy.AddPortCell(A_1.GetSourcePoint(A_0), 1);
      }
      else
      {
        dp=PointsForward(dn, false)?cy.AddPortCell(A_1.GetSourcePoint(A_0), 4):cy.AddPortCell(A_1.GetSourcePoint(A_0), 8);
      }
      // The returned cursors are kept per edge so that ClearPortSides can remove exactly these
      // cells later.
      sourcePorts.Set(A_0, dp);
      PortCandidateIndex dq=GetPortCandidateIndex(A_0.Target);
      LineSegment ds=cs.GetSegment(cs.Length()-2);
      CellCursor dv;
      if(IsHorizontal(ds, OrthogonalEdgeRouter.Epsilon))
      {
        dv=PointsForward(ds, true)?dq.AddPortCell(A_1.GetTargetPoint(A_0), 1):dq.AddPortCell(A_1.GetTargetPoint(A_0), 2);
      }
      else
      {
        dv=PointsForward(ds, false)?dq.AddPortCell(A_1.GetTargetPoint(A_0), 8):dq.AddPortCell(A_1.GetTargetPoint(A_0), 4);
      }
      targetPorts.Set(A_0, dv);
    }

    /// <summary>
    /// Recomputes the same side codes as SetPortSides from the current path. If the path changed in
    /// between, a different code would be passed to RemovePortCell.
    /// </summary>
    private void ClearPortSides(Edge A_0, EdgeLayout A_1)
    {
      Polyline cs=A_1.GetPath(A_0);
      PortCandidateIndex cy=GetPortCandidateIndex(A_0.Source);
      LineSegment dn=cs.GetSegment(0);
      CellCursor dp=(CellCursor)sourcePorts.Get(A_0);
      if(IsHorizontal(dn, OrthogonalEdgeRouter.Epsilon))
      {
        if(!PointsForward(dn, true))
        {
          cy.RemovePortCell(dp, 1);
        }
        else
        {
          cy.RemovePortCell(dp, 2);
        }
      }
      else
      {
        if(!PointsForward(dn, false))
        {
          cy.RemovePortCell(dp, 8);
        }
        else
        {
          cy.RemovePortCell(dp, 4);
        }
      }
      sourcePorts.Set(A_0, null);
      PortCandidateIndex dq=GetPortCandidateIndex(A_0.Target);
      LineSegment ds=cs.GetSegment(cs.Length()-2);
      CellCursor dv=(CellCursor)targetPorts.Get(A_0);
      if(IsHorizontal(ds, OrthogonalEdgeRouter.Epsilon))
      {
        if(!PointsForward(ds, true))
        {
          dq.RemovePortCell(dv, 2);
        }
        else
        {
          dq.RemovePortCell(dv, 1);
        }
      }
      else
      {
        if(!PointsForward(ds, false))
        {
          dq.RemovePortCell(dv, 4);
        }
        else
        {
          dq.RemovePortCell(dv, 8);
        }
      }
      targetPorts.Set(A_0, null);
    }

    /// <summary>
    /// ds is the stop flag. It starts true when skipRefinement is off, so the loop then runs only
    /// once. Coarsening is tried only when skipRefinement is on and no path was found.
    /// </summary>
    private PointPath FindPath(Edge A_0, Node A_1, Node A_2)
    {
      PointPath cs;
      Node cy=A_0.Source;
      EdgeList dn;
      EdgeList dp;
      bool dq=true;
      bool ds=!skipRefinement;
      EdgeCandidate dv=(EdgeCandidate)edgeData.Get(A_0);
      while(true)
      {
        dn=this.ConnectNodeToGrid(A_0, cy, A_1, dq);
        dp=this.ConnectNodeToGrid(A_0, A_0.Opposite(cy), A_2, !dq);
        cs=this.SearchPath(A_1, A_2, dv);
        if(skipRefinement&&cs==null)
        {
          if(!gridRouting)
          {
            // Halves and floors the capacity, so 9 becomes 4. At 3 the result would be 1, so it is
            // clamped to 2 and the search gives up after this round.
            this.borderCapacity=System.Math.Floor(0.5*this.borderCapacity);
            if(this.borderCapacity<2.0)
            {
              this.borderCapacity=2.0;
              ds=true;
            }
          }
          else
          {
            // Uses integer halving: 5 becomes 2, while 3 becomes 1, which is clamped to 2 and ends
            // the retries.
            this.currentStep/=2;
            if(this.currentStep<2)
            {
              this.currentStep=2;
              ds=true;
            }
          }
          if(!ds)
            this.RebuildGrid();
        }
        // The connector edges and the port registry are cleared on every pass, so that a retry or
        // the next edge starts without stale terminal links.
        this.DeleteIncidentEdges(A_1, dn);
        dn.Clear();
        this.DeleteIncidentEdges(A_2, dp);
        dp.Clear();
        portRegistry.Clear();
        if(ds||cs!=null)
          return cs;
      }
    }

    /// <summary>
    /// The fields set here are shared state: SearchPath writes fixed port offsets onto
    /// connectingEdge, and the orientation fallback below reads sourceNode and targetNode.
    /// </summary>
    private void RouteEdge(Edge A_0)
    {
      sourceNode=A_0.Source;
      targetNode=A_0.Target;
      connectingEdge=A_0;
      Node cy=graph.CreateNode();
      Node dn=graph.CreateNode();
      EdgeCandidate dp=(EdgeCandidate)edgeData.Get(A_0);
      dp.RouteIndex=routeCounter++;
      PointPath cs=FindPath(A_0, cy, dn);
      // Orientation retries happen only when the first search failed, some mode is set, routing is
      // not blocked and grid routing is off. The saved orientation is restored afterwards.
      if(cs==null&&IsAnyModeSet()&&!isBlocked&&!gridRouting)
      {
        sbyte dq=orientation;
        if(orientation==3)
        {
          // For example, a source at (0,0) and a target at (10,100) give |dx| 10 < |dy| 100, so
          // orientation 1 is tried first and then 2.
          bool ds=System.Math.Abs(graphData.GetX(sourceNode)-graphData.GetX(targetNode))<System.Math.Abs(graphData.GetY(sourceNode)-graphData.GetY(targetNode));
          orientation=(sbyte)(ds?1:2);
          cs=FindPath(A_0, cy, dn);
          if(cs==null)
          {
            orientation=(sbyte)(ds?2:1);
            cs=FindPath(A_0, cy, dn);
          }
        }
        else
          if(orientation==1||orientation==2)
          {
          orientation=(sbyte)(orientation==1?2:1);
          cs=FindPath(A_0, cy, dn);
        }
        // Orientation 0 is the last attempt, and it runs whenever the earlier ones failed.
        if(cs==null)
        {
          orientation=0;
          cs=FindPath(A_0, cy, dn);
        }
        orientation=dq;
      }
      if(cs!=null)
      {
        edgeCount++;
        try
        {
          this.ApplyPath(A_0, cs, preferStraight);
          // Resets the values that FindPath may have halved, so that coarsening for one edge does
          // not carry over to the next.
          borderCapacity=bendPenalty;
          currentStep=baseStep;
          if(adjustPaths)
            SetPortSides(A_0, graphData);
        }
        catch(InvalidOperationException)
        {
          // An InvalidOperationException from ApplyPath or SetPortSides is handled the same way as
          // finding no path.
          this.FallbackEdge(A_0);
        }
      }
      else
        this.FallbackEdge(A_0);
    }

    /// <summary>
    /// Counts the failure and, unless badOrthogonalFlag is set, replaces the points with a straight
    /// source-to-target segment. It then flags the edge in both maps.
    /// </summary>
    private void FallbackEdge(Edge A_0)
    {
      badEdgeCount++;
      failedEdges++;
      if(!badOrthogonalFlag)
      {
        PointPath cs=new PointPath();
        cs.Add(graphData.GetSourcePointAbs(A_0));
        cs.Add(graphData.GetTargetPointAbs(A_0));
        graphData.SetPoints(A_0, cs);
      }
      edgeHasBend.SetBool(A_0, true);
      edgeMarked.SetBool(A_0, true);
    }

    /// <summary>
    /// Runs at most seven searches, with dp going from 1 to 7, and stops at the first one that
    /// ValidatePath accepts. It returns null when none is accepted.
    /// </summary>
    private PointPath SearchPath(Node A_0, Node A_1, EdgeCandidate A_2)
    {
      EdgeList cs=null;
      PointPath cy=null;
      bool dn=false;
      int dp=1;
      while(!dn&&dp<8)
      {
        this.dijkstraTimer.Start();
        cs=this.FindRoute(graph, A_0, A_1, false, (IEdgeMap)costMap, A_2);
        this.dijkstraTimer.Stop();
        dijkstraRunCount++;
        cy=this.CollectEdgeTargets(cs, A_0);
        PortInfo ds=null;
        PortInfo dv=null;
        if(!cs.Empty)
        {
          // A fixed port on the first or last grid edge is written as a relative port point on
          // connectingEdge and marked on the candidate. Later passes and ValidatePath then treat
          // that end as fixed.
          ds=(PortInfo)portRegistry.Get(cs.FirstEdge());
          if(ds!=null&&ds.Fixed)
          {
            this.graphData.SetSourcePointRel(connectingEdge, new Point2D(ds.XOffset, ds.YOffset));
            A_2.SetPortFixed(true, true);
          }
          dv=(PortInfo)portRegistry.Get(cs.LastEdge());
          if(dv!=null&&dv.Fixed)
          {
            this.graphData.SetTargetPointRel(connectingEdge, new Point2D(dv.XOffset, dv.YOffset));
            A_2.SetPortFixed(false, true);
          }
        }
        bool dw=(ds!=null&&ds.Fixed)||A_2.IsPortFixed(true);
        bool ek=(dv!=null&&dv.Fixed)||A_2.IsPortFixed(false);
        dn=this.ValidatePath(cy, dw, ek);
        dp++;
      }
      return dn?cy:null;
    }

    /// <summary>
    /// Skips ignored nodes. The minima start at double.MaxValue and the maxima at 0.0, so a
    /// negative maximum stays 0, and if every node is ignored the minima stay MaxValue.
    /// </summary>
    private void UpdateBounds()
    {
      double cs=double.MaxValue;
      double cy=0.0;
      double dn=double.MaxValue;
      double dp=0.0;
      INodeCursor dq=graph.GetNodeCursor();
      while(dq.IsValid)
      {
        NodeRouteInfo2 ds=(NodeRouteInfo2)edgeRouteSelection.Get(dq.Node);
        if(ds.IsIgnored())
        {
          dq.Next();
          continue;
        }
        if(ds.MinCorner.X<cs)
          cs=ds.MinCorner.X;
        if(ds.MinCorner.Y<dn)
          dn=ds.MinCorner.Y;
        if(ds.MaxCorner.X>cy)
          cy=ds.MaxCorner.X;
        if(ds.MaxCorner.Y>dp)
          dp=ds.MaxCorner.Y;
        dq.Next();
      }
      // Stores minimum X, maximum X, minimum Y and maximum Y, in that order, into these four
      // fields.
      leftBound=cs;
      maximumCost=cy;
      minimumWidth=dn;
      bottomBound=dp;
    }

    /// <summary>
    /// Picks the end node that reaches furthest on each side, with ties going to the source. For
    /// example, a source at x=0 with width 50 and a target at x=20 with width 100 make the source
    /// leftmost (0) and the target rightmost (120 &gt; 50).
    /// </summary>
    private void ComputeCandidateRoutes()
    {
      double cs=graphData.GetX(sourceNode);
      double cy=graphData.GetX(targetNode);
      double dn=System.Math.Min(cs, cy);
      Node dp;
      if(dn==cs)
      {
        dp=sourceNode;
      }
      else
      {
        dp=targetNode;
      }
      cs+=graphData.GetWidth(sourceNode);
      cy+=graphData.GetWidth(targetNode);
      double ek=System.Math.Max(cs, cy);
      Node el;
      if(ek==cs)
      {
        el=sourceNode;
      }
      else
      {
        el=targetNode;
      }
      cs=graphData.GetY(sourceNode);
      cy=graphData.GetY(targetNode);
      double ds=System.Math.Min(cs, cy);
      Node ew;
      if(ds==cs)
      {
        ew=sourceNode;
      }
      else
      {
        ew=targetNode;
      }
      cs+=graphData.GetHeight(sourceNode);
      cy+=graphData.GetHeight(targetNode);
      double eq=System.Math.Max(cs, cy);
      Node eo;
      if(eq==cs)
      {
        eo=sourceNode;
      }
      else
      {
        eo=targetNode;
      }
      // The left and top sides are ordered against the minimum corner, and the right and bottom
      // sides against the maximum corner.
      TrackComparer fc=new TrackComparer(new Point2D(dn, ds), this.edgeRouteSelection);
      TrackComparer ff=new TrackComparer(new Point2D(ek, eq), this.edgeRouteSelection);
      INodeCursor fh=graph.GetNodeCursor();
      // First resets every node's track to 0, so that AssignTrackOffsets only raises values from
      // this call.
      for(;fh.IsValid;fh.Next())
      {
        NodeRouteInfo fj=(NodeRouteInfo)edgeRouteSelection.Get(fh.Node);
        if(fj==null)
          continue;
        fj.SetTrack(0);
      }
      EdgeInfo fk=(EdgeInfo)groupMap.Get(dp);
      NodeRouteInfo2 fm=GetLongestSegment(fk.LeftSegments);
      if(fm!=null)
      {
        AssignTrackOffsets(fm, fc);
      }
      fk=(EdgeInfo)groupMap.Get(ew);
      fm=GetLongestSegment(fk.TopSegments);
      if(fm!=null)
      {
        AssignTrackOffsets(fm, fc);
      }
      fk=(EdgeInfo)groupMap.Get(el);
      fm=GetLongestSegment(fk.RightSegments);
      if(fm!=null)
      {
        AssignTrackOffsets(fm, ff);
      }
      fk=(EdgeInfo)groupMap.Get(eo);
      fm=GetLongestSegment(fk.BottomSegments);
      if(fm!=null)
      {
        AssignTrackOffsets(fm, ff);
      }
    }

    /// <summary>
    /// Because the comparison is strict, the first segment of the greatest length wins. Zero-length
    /// segments are never chosen, and an empty list returns null.
    /// </summary>
    private NodeRouteInfo2 GetLongestSegment(PointPath A_0)
    {
      double cs=0.0;
      NodeRouteInfo2 cy=null;
      ICursor dn=A_0.Cursor();
      while(dn.IsValid)
      {
        NodeRouteInfo2 dp=(NodeRouteInfo2)dn.Current;
        double dq=dp.GetLength();
        if(dq>cs)
        {
          cy=dp;
          cs=dq;
        }
        dn.Next();
      }
      return cy;
    }

    /// <summary>
    /// Walks the grid node's edges in comparer order and gives each neighbour that has route info a
    /// track of at least 0, 2, 4, and so on. A higher existing track is kept. Example: existing
    /// tracks 0, 5, 0 become 0, 5, 4.
    /// </summary>
    private void AssignTrackOffsets(NodeRouteInfo2 A_0, TrackComparer A_1)
    {
      Node cs=(Node)gridRouter.Get(A_0);
      A_1.SetReferenceNode(cs);
      EdgeList cy=new EdgeList(cs.GetEdgeCursor());
      cy.Sort((System.Collections.IComparer)A_1);
      int dn=0;
      IEdgeCursor dp=cy.Edges();
      while(dp.IsValid)
      {
        Edge dq=dp.Edge;
        NodeRouteInfo ds=(NodeRouteInfo)edgeRouteSelection.Get(dq.Opposite(cs));
        if(ds==null)
        {
          dp.Next();
          continue;
        }
        int dv=System.Math.Max(dn, ds.GetTrack());
        ds.SetTrack(dv);
        // The counter advances only for neighbours with info, because neighbours without it skip
        // this through the continue above.
        dn+=2;
        dp.Next();
      }
    }

    /// <summary>
    /// The first allocation holds at least 500 slots. Growth always yields minSize+20, so a length
    /// of 500 with minSize 600 becomes 620. Old contents are not copied.
    /// </summary>
    internal virtual Edge[] EnsureEdgeBuffer(int minSize)
    {
      if(this.edgeBuffer==null)
      {
        this.edgeBuffer=new Edge[System.Math.Max(minSize+20, 500)];
      }
      if(this.edgeBuffer!=null)
      {
        if(this.edgeBuffer.Length<minSize)
        {
          this.edgeBuffer=new Edge[System.Math.Max(minSize+20, this.edgeBuffer.Length)];
        }
      }
      return edgeBuffer;
    }

    /// <summary>
    /// Returns true when the end has no candidates, or when every candidate points in one of three
    /// allowed directions. The check stops at the first candidate that fails.
    /// </summary>
    private bool IsSideFree(EdgeCandidate A_0, bool A_1, bool A_2, bool A_3)
    {
      zaldaNia.jalsaTro.Util.ICollection cs=A_0.GetPortCandidates(A_1);
      if(cs==null)
        return true;
      if(cs.Empty)
        return true;
      bool cy=true;
      IIterator dn=cs.Iterator();
      while(dn.HasNext)
      {
        PortInfo dp=(PortInfo)dn.Next();
        // With A_2 and A_3 both true, the source excludes South, while the target excludes North.
        // Each flag combination rules out one direction, and that direction is mirrored between
        // source and target.
        if(A_1)
        {
          if(A_2)
          {
            if(A_3)
            {
              cy=dp.IsInDirection(CompassFlags.North)||dp.IsInDirection(CompassFlags.East)||dp.IsInDirection(CompassFlags.West);
            }
            else
            {
              cy=dp.IsInDirection(CompassFlags.South)||dp.IsInDirection(CompassFlags.East)||dp.IsInDirection(CompassFlags.West);
            }
          }
          else
          {
            if(A_3)
            {
              cy=dp.IsInDirection(CompassFlags.West)||dp.IsInDirection(CompassFlags.North)||dp.IsInDirection(CompassFlags.South);
            }
            else
            {
              cy=dp.IsInDirection(CompassFlags.East)||dp.IsInDirection(CompassFlags.North)||dp.IsInDirection(CompassFlags.South);
            }
          }
        }
        else
        {
          if(A_2)
          {
            if(A_3)
            {
              cy=dp.IsInDirection(CompassFlags.South)||dp.IsInDirection(CompassFlags.East)||dp.IsInDirection(CompassFlags.West);
            }
            else
            {
              cy=dp.IsInDirection(CompassFlags.North)||dp.IsInDirection(CompassFlags.East)||dp.IsInDirection(CompassFlags.West);
            }
          }
          else
          {
            if(A_3)
            {
              cy=dp.IsInDirection(CompassFlags.East)||dp.IsInDirection(CompassFlags.North)||dp.IsInDirection(CompassFlags.South);
            }
            else
            {
              cy=dp.IsInDirection(CompassFlags.West)||dp.IsInDirection(CompassFlags.North)||dp.IsInDirection(CompassFlags.South);
            }
          }
        }
        if(!cy)
          break;
      }
      return cy;
    }
  }
}
