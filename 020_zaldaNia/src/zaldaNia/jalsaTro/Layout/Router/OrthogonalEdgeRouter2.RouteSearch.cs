/*
 * Finds a route for one edge with a bidirectional shortest-path search over a routing graph. One
 * priority queue grows from superSource and the other from superTarget, and they take turns
 * removing one node each. Each expansion adds a length, angle or bend penalty to the edge cost and
 * may filter neighbours by port-side bounds. When one search reaches a node the other search has
 * touched, CanExtendSearch decides whether the two halves may join, and BuildPath records the
 * cheapest join so far. When crossing cost is on, nodes are split during the search and put back
 * before the path is returned. RerouteAllEdges runs the full routing pipeline again on a marked
 * set of problem edges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout.Router
{
    public partial class OrthogonalEdgeRouter2 : LayoutStage
    {
        /// <summary>
        /// Returns the cheapest joined path found, or an empty EdgeList if the searches never meet
        /// under the active restrictions. It resets the shared maps nodeStates, forwardCost,
        /// backwardCost and edgeLength on entry, so it can be called again for each edge. Node
        /// states as the code uses them: 0 not reached, 64 queued forward, 192 removed from the
        /// forward queue, 16 queued backward, 144 removed from the backward queue.
        /// </summary>
        private EdgeList RouteEdge(
            Graph graph,
            Node superSource,
            Node superTarget,
            bool buildCheapestNodePath,
            IEdgeMap costMap,
            EdgeRouteRequest partialSolution)
        {
            Edge edge = partialSolution.GetEdge();

            // reverseMemo is true when the source lies below the target (larger Y), and rotateMemo
            // is true when it lies to the right. Each pair of bounds below is flipped by these
            // flags.
            bool reverseMemo = geometry.GetY(edge.Source) > geometry.GetY(edge.Target);
            bool rotateMemo = geometry.GetX(edge.Source) > geometry.GetX(edge.Target);
            // Each bound is the endpoint's own edge coordinate when the direction flag selects it
            // or CanUsePortSide allows that side; otherwise it is left open at MinValue or
            // MaxValue. Example: source Y=0, height 20, target below, so reverseMemo is false:
            // maxMemo0Y is 20, and minMemo0Y is 0 only if CanUsePortSide agrees, else MinValue.
            double minMemo0Y =
              reverseMemo || CanUsePortSide(partialSolution, true, true, reverseMemo)
              ? geometry.GetY(edge.Source) : double.MinValue;
            double maxMemo0Y =
              !reverseMemo || CanUsePortSide(partialSolution, true, true, reverseMemo)
              ? geometry.GetY(edge.Source) + geometry.GetHeight(edge.Source) : double.MaxValue;
            double minMemo1Y =
              !reverseMemo || CanUsePortSide(partialSolution, false, true, reverseMemo)
              ? geometry.GetY(edge.Target) : double.MinValue;
            double maxMemo1Y =
              reverseMemo || CanUsePortSide(partialSolution, false, true, reverseMemo)
              ? geometry.GetY(edge.Target) + geometry.GetHeight(edge.Target) : double.MaxValue;
            double minMemo0X =
              rotateMemo || CanUsePortSide(partialSolution, true, false, rotateMemo)
              ? geometry.GetX(edge.Source) : double.MinValue;
            double maxMemo0X =
              !rotateMemo || CanUsePortSide(partialSolution, true, false, rotateMemo)
              ? geometry.GetX(edge.Source) + geometry.GetWidth(edge.Source) : double.MaxValue;
            double minMemo1X =
              !rotateMemo || CanUsePortSide(partialSolution, false, false, rotateMemo)
              ? geometry.GetX(edge.Target) : double.MinValue;
            double maxMemo1X =
              rotateMemo || CanUsePortSide(partialSolution, false, false, rotateMemo)
              ? geometry.GetX(edge.Target) + geometry.GetWidth(edge.Target) : double.MaxValue;

            DataPriorityQueue pq1;
            DataPriorityQueue pq2;

            EdgeList path = null;
            // edgeLength holds the last penalty computed for each edge in this call. Resetting it
            // to 0 keeps values from the previous edge's search out of this one.
            nodeStates.SetAll(0);
            forwardCost.SetAll(double.PositiveInfinity);
            backwardCost.SetAll(double.PositiveInfinity);
            edgeLength.SetAll(0);
            double currMinPrio2;
            double currMinPrio1;
            double pen1 = 1;
            double pen2 = 1;
            // With both cost kinds active, the two penalties are weighted by centerSpaceRatio and
            // its complement; otherwise each keeps weight 1. Example: ratio 0.3 gives pen1 0.3 and
            // pen2 0.7.
            if (useLengthCost && useAngleCost)
            {
                pen1 = centerSpaceRatio;
                pen2 = 1 - pen1;
            }
            bool entirelyDone = false;
            bool divertToPathBuilding = false;
            double bestPath = double.PositiveInfinity;
            // Callers must pass false. With true, the method throws before any search state is
            // built.
            if (buildCheapestNodePath)
            {
                throw new InvalidOperationException("No logic for directed graphs.");
            }
            INodeMap prioMap1 = MapFactory.CreateNodeMap();
            pq1 = new DataPriorityQueue(graph.NodeCount, prioMap1, prioMap1);
            INodeMap prioMap2 = MapFactory.CreateNodeMap();
            pq2 = new DataPriorityQueue(graph.NodeCount, prioMap2, prioMap2);
            // Both searches start at cost 0 from the super nodes, which are marked as queued on
            // their own side.
            pq1.Add(superSource, 0);
            nodeStates.SetInt(superSource, 64);
            pq2.Add(superTarget, 0);
            nodeStates.SetInt(superTarget, 16);
            currMinPrio2 = 0;
            currMinPrio1 = 0;
            if (useBendPenalty)
            {
                ComputeEndpointBounds();
            }
            // distanceX and distanceY combine absolute differences between the edge centre and the
            // bound fields. They serve below as the normalising divisor of the deviation penalty.
            Point2D edgeCenter = GetEdgeCenter(currentEdge);
            double distanceX = Math.Max(Math.Abs(edgeCenter.XValue - minX), Math.Abs(edgeCenter.XValue - minY));
            double distanceY = Math.Max(Math.Abs(edgeCenter.YValue - maxX), Math.Abs(edgeCenter.YValue - maxY));
            double heightMinusOne = 0;
            // Each round removes at most one node from the forward queue and then at most one from
            // the backward queue. The loop ends when both queues are empty or the cost cut-off has
            // fired.
            while (!entirelyDone)
            {
                bool done1 = false;
                while (!pq1.Empty && !done1)
                {
                    done1 = true;
                    currMinPrio1 = pq1.MinPriority;
                    // Cut-off: once the two smallest queued costs together exceed the best joined
                    // cost, both searches stop and the current path is kept.
                    if (currMinPrio1 + currMinPrio2 > bestPath)
                    {
                        divertToPathBuilding = true;
                        break;
                    }
                    // Marking v as removed (192) makes later forward expansions skip it and lets
                    // the backward search treat it as a meeting node.
                    Node v = (Node)pq1.Dequeue();
                    nodeStates.SetInt(v, 192);
                    EdgeRouteInfo vInfo = (EdgeRouteInfo)infoMap.Get(v);
                    // memoLimit starts at the source's own bound. For a horizontal node it is
                    // replaced by the min or max of the nearest non-horizontal info, found by
                    // following forward predecessor edges back through consecutive horizontal
                    // infos.
                    double memoLimit = reverseMemo ? maxMemo0Y : minMemo0Y;
                    if (UsesHorizontalPorts() && vInfo != null && vInfo.IsHorizontal())
                    {
                        EdgeRouteInfo tmp = vInfo;
                        Node n = v;
                        while (tmp != null && tmp.IsHorizontal())
                        {
                            n = ((Edge)forwardPredecessorMap.Get(n)).GetOpposite(n);
                            tmp = n == null ? null : (EdgeRouteInfo)infoMap.Get(n);
                        }
                        if (tmp != null)
                        {
                            memoLimit = reverseMemo ? tmp.GetMax() : tmp.GetMin();
                        }
                    }
                    // Same walk as above for vertical ports: consecutive non-horizontal infos are
                    // skipped to reach the nearest horizontal one, which gives the X limit.
                    double memo2Limit = rotateMemo ? maxMemo0X : minMemo0X;
                    if (UsesVerticalPorts() && vInfo != null && !vInfo.IsHorizontal())
                    {
                        EdgeRouteInfo tmp = vInfo;
                        Node n = v;
                        while (tmp != null && !tmp.IsHorizontal())
                        {
                            n = ((Edge)forwardPredecessorMap.Get(n)).GetOpposite(n);
                            tmp = n == null ? null : (EdgeRouteInfo)infoMap.Get(n);
                        }
                        if (tmp != null)
                        {
                            memo2Limit = rotateMemo ? tmp.GetMax() : tmp.GetMin();
                        }
                    }
                    // The orientation of v picks which distance normalises the deviation penalty
                    // for all of v's neighbours.
                    if (useLengthCost && vInfo != null)
                    {
                        heightMinusOne = vInfo.IsHorizontal() ? distanceY : distanceX;
                    }
                    double _cost = 0;
                    // _cost is v's span, the reference against which each neighbour's extent is
                    // compared in the angle penalty.
                    if (useAngleCost && vInfo != null)
                    {
                        _cost = ComputeNodeSpan(v);
                    }
                    // Out-edges are scanned first and then in-edges, so the routing graph is
                    // searched as undirected. The in-edge pass is skipped when v has no in-edges.
                    bool considerOutEdges = true;
                    Edge incident = v.FirstOutEdge;
                    while (true)
                    {
                        if (incident == null)
                        {
                            if (!considerOutEdges || v.InDegree <= 0)
                            {
                                break;
                            }
                            considerOutEdges = false;
                            incident = v.FirstInEdge;
                        }
                        Node _node = incident.GetOpposite(v);
                        int currState = nodeStates.GetInt(_node);
                        EdgeRouteInfo nodeInfo = (EdgeRouteInfo)infoMap.Get(_node);
                        // A neighbour passes when there is no path restriction or it has no info.
                        // Otherwise a node of the other orientation must have a [min, max] range
                        // that overlaps the span from the current limit to the target's bound. A
                        // node of the same orientation passes only when the other port direction
                        // is off.
                        bool cond31 = !HasPathRestriction() || nodeInfo == null;
                        if (!cond31 && UsesHorizontalPorts())
                        {
                            cond31 =
                              (nodeInfo.IsHorizontal() && !UsesVerticalPorts())
                              ||
                              (!nodeInfo.IsHorizontal() &&
                                ((!reverseMemo && nodeInfo.GetMax() >= memoLimit && nodeInfo.GetMin() <= maxMemo1Y)
                                ||
                                (reverseMemo && nodeInfo.GetMin() <= memoLimit && nodeInfo.GetMax() >= minMemo1Y)));
                        }
                        if (!cond31 && UsesVerticalPorts())
                        {
                            cond31 =
                              (!nodeInfo.IsHorizontal() && !UsesHorizontalPorts())
                              ||
                              (nodeInfo.IsHorizontal() &&
                                ((!rotateMemo && nodeInfo.GetMax() >= memo2Limit && nodeInfo.GetMin() <= maxMemo1X)
                                 ||
                                 (rotateMemo && nodeInfo.GetMin() <= memo2Limit && nodeInfo.GetMax() >= minMemo1X)));
                        }
                        // Neighbours already removed from the forward queue are never relaxed
                        // again.
                        if (currState != 192 && cond31)
                        {
                            // The tentative cost is v's settled priority plus the edge cost plus a
                            // per-edge penalty. With no length or angle cost, the penalty starts
                            // from the value stored for this edge earlier in the call.
                            double currCost = currMinPrio1 + costMap.GetDouble(incident);
                            double linkSegmentPenalty = edgeLength.GetDouble(incident);
                            if (useLengthCost && vInfo != null && nodeInfo != null)
                            {
                                bool horz = vInfo.IsHorizontal();
                                double v_coord = horz ? edgeCenter.YValue : edgeCenter.XValue;
                                double node_coord = horz ? nodeInfo.GetCenterY() : nodeInfo.GetCenterX();
                                // Deviation penalty: distance of the neighbour's centre from the
                                // edge centre line, divided by 2*distance+1. Example: pen1 0.3,
                                // centre Y 100, neighbour centre 130, distance 50 gives 0.3*30/101
                                // ≈ 0.089.
                                double deviationPenalty = pen1 * (Math.Abs(v_coord - node_coord) / (2 * heightMinusOne + 1)); // distance to ideal path
                                linkSegmentPenalty = deviationPenalty;
                            }
                            if (useAngleCost && vInfo != null && nodeInfo != null)
                            {
                                bool horz = vInfo.IsHorizontal();
                                double node_coord = horz
                                  ? nodeInfo.maxCorner.YValue - nodeInfo.minCorner.YValue
                                  : nodeInfo.maxCorner.XValue - nodeInfo.minCorner.XValue;
                                // Angle penalty compares v's span with the neighbour's extent
                                // across the direction of travel. Example: pen2 0.7, span 40,
                                // extent 10 gives 0.7*30/81 ≈ 0.26. It becomes negative when the
                                // neighbour is wider than v's span.
                                double candidatePenalty
                                  = pen2 * ((_cost - node_coord) / (2 * _cost + 1)); // candidate penalty
                                linkSegmentPenalty += candidatePenalty;
                            }
                            if (useBendPenalty)
                            {
                                BendPenaltyInfo bendInfo = (BendPenaltyInfo)infoMap.Get(_node);
                                if (bendInfo != null)
                                {
                                    linkSegmentPenalty += bendInfo.GetPenalty();
                                }
                            }
                            currCost += linkSegmentPenalty;
                            // The penalty is stored per edge, so a later relaxation of the same
                            // edge, from either side, starts from it.
                            edgeLength.SetDouble(incident, linkSegmentPenalty);
                            switch (currState)
                            {
                                // First contact with the neighbour. The split happens before
                                // queuing, and the group holding the edge from v stays on _node
                                // itself, so the node queued here is still the one joined by
                                // incident.
                                case 0:
                                    if (IsCrossingCostEnabled())
                                    {
                                        InsertSplitNode(_node, v, splitMap, superSource, superTarget, costMap);
                                    }
                                    pq1.Add(_node, currCost);
                                    forwardCost.SetDouble(_node, currCost);
                                    nodeStates.SetInt(_node, 64);
                                    forwardPredecessorMap.Set(_node, incident);
                                    break;
                                // Already queued forward: the cost, queue priority and predecessor
                                // are updated only on strict improvement.
                                case 64:
                                    if (currCost < pq1.GetPriority(_node))
                                    {
                                        pq1.DecreasePriority(_node, currCost);
                                        forwardCost.SetDouble(_node, currCost);
                                        forwardPredecessorMap.Set(_node, incident);
                                    }
                                    break;
                                // The backward search has reached this node. Setting the forward
                                // predecessor before BuildPath lets the path be traced from the
                                // meeting node toward both super nodes. The total is forward plus
                                // backward cost, e.g. 5 + 7 = 12, and it replaces bestPath only if
                                // strictly lower.
                                case 16:
                                case 144:
                                    bool connects = CanExtendSearch(
                                        v,
                                        vInfo,
                                        _node,
                                        nodeInfo,
                                        true,
                                        reverseMemo,
                                        rotateMemo);
                                    if (connects)
                                    {
                                        forwardPredecessorMap.Set(_node, incident);

                                        double penalty = currCost + backwardCost.GetDouble(_node);

                                        if (penalty < bestPath)
                                        {
                                            path = BuildPath(superSource, _node, superTarget);
                                            bestPath = penalty;
                                        }
                                    }
                                    break;
                            }
                        }
                        incident = considerOutEdges ? incident.NextOutEdge : incident.NextInEdge;
                    }
                }
                // A cut-off in the forward half skips the backward half of this round too.
                bool done2 = divertToPathBuilding;
                while (!pq2.Empty && !done2)
                {
                    done2 = true;
                    currMinPrio2 = pq2.MinPriority;
                    if (currMinPrio2 + currMinPrio1 > bestPath)
                    {
                        divertToPathBuilding = true;
                        break;
                    }
                    // The backward half mirrors the forward one, using pq2, backwardCost,
                    // backwardPredecessorMap and states 16/144.
                    Node n = (Node)pq2.Dequeue();
                    nodeStates.SetInt(n, 144);
                    EdgeRouteInfo nInfo = (EdgeRouteInfo)infoMap.Get(n);
                    // The min/max choices are the reverse of the forward side, because here the
                    // limit is taken toward the target end.
                    double memoLimit = reverseMemo ? minMemo1Y : maxMemo1Y;
                    if (UsesHorizontalPorts() && nInfo != null && nInfo.IsHorizontal())
                    {
                        EdgeRouteInfo tmp = nInfo;
                        Node cur = n;
                        while (tmp != null && tmp.IsHorizontal())
                        {
                            cur = ((Edge)backwardPredecessorMap.Get(cur)).GetOpposite(cur);
                            tmp = cur == null ? null : (EdgeRouteInfo)infoMap.Get(cur);
                        }
                        if (tmp != null)
                        {
                            memoLimit = reverseMemo ? tmp.GetMin() : tmp.GetMax();
                        }
                    }
                    double memo2Limit = rotateMemo ? minMemo1X : maxMemo1X;
                    if (UsesVerticalPorts() && nInfo != null && !nInfo.IsHorizontal())
                    {
                        EdgeRouteInfo tmp = nInfo;
                        Node cur = n;
                        while (tmp != null && !tmp.IsHorizontal())
                        {
                            cur = ((Edge)backwardPredecessorMap.Get(cur)).GetOpposite(cur);
                            tmp = cur == null ? null : (EdgeRouteInfo)infoMap.Get(cur);
                        }
                        if (tmp != null)
                        {
                            memo2Limit = rotateMemo ? tmp.GetMin() : tmp.GetMax();
                        }
                    }
                    if (useLengthCost && nInfo != null)
                    {
                        heightMinusOne = nInfo.IsHorizontal() ? distanceY : distanceX;
                    }
                    double _cost = 0;
                    if (useAngleCost && nInfo != null)
                    {
                        _cost = ComputeNodeSpan(n);
                    }
                    bool considerOutEdges = true;
                    Edge _out = n.FirstOutEdge;
                    while (true)
                    {
                        if (_out == null)
                        {
                            if (!considerOutEdges || n.InDegree <= 0)
                            {
                                break;
                            }
                            considerOutEdges = false;
                            _out = n.FirstInEdge;
                        }
                        Node _node = _out.GetOpposite(n);
                        int currState = nodeStates.GetInt(_node);
                        EdgeRouteInfo vInfo = (EdgeRouteInfo)infoMap.Get(_node);
                        // Same neighbour filter as the forward search, with the ranges checked
                        // against the source-side bounds instead of the target's.
                        bool cond22 = !HasPathRestriction() || vInfo == null;
                        if (!cond22 && UsesHorizontalPorts())
                        {
                            cond22 =
                              (vInfo.IsHorizontal() && !UsesVerticalPorts())
                              ||
                              (!vInfo.IsHorizontal() &&
                                ((!reverseMemo && vInfo.GetMin() <= memoLimit && vInfo.GetMax() >= minMemo0Y)
                                 ||
                                 (reverseMemo && vInfo.GetMax() >= memoLimit && vInfo.GetMin() <= maxMemo0Y)));
                        }
                        if (!cond22 && UsesVerticalPorts())
                        {
                            cond22 =
                              (!vInfo.IsHorizontal() && !UsesHorizontalPorts())
                              ||
                              (vInfo.IsHorizontal() &&
                                ((!rotateMemo && vInfo.GetMin() <= memo2Limit && vInfo.GetMax() >= minMemo0X)
                                 ||
                                 (rotateMemo && vInfo.GetMax() >= memo2Limit && vInfo.GetMin() <= maxMemo0X)));
                        }
                        if (currState != 144 && cond22)
                        {
                            double currCost = currMinPrio2 + costMap.GetDouble(_out);
                            double linkSegmentPenalty = edgeLength.GetDouble(_out);
                            if (useLengthCost && nInfo != null && vInfo != null)
                            {
                                bool horz = nInfo.IsHorizontal();
                                double v_coord = horz ? edgeCenter.YValue : edgeCenter.XValue;
                                double node_coord = horz ? vInfo.GetCenterY() : vInfo.GetCenterX();
                                double deviationPenalty = pen1 * (Math.Abs(v_coord - node_coord) / (2 * heightMinusOne + 1)); // distance to ideal path
                                linkSegmentPenalty = deviationPenalty;
                            }
                            if (useAngleCost && nInfo != null && vInfo != null)
                            {
                                bool horz = nInfo.IsHorizontal();
                                double node_coord = horz
                                  ? vInfo.maxCorner.YValue - vInfo.minCorner.YValue
                                  : vInfo.maxCorner.XValue - vInfo.minCorner.XValue;
                                double candidatePenalty
                                  = pen2 * ((_cost - node_coord) / (2 * _cost + 1)); // candidate penalty
                                linkSegmentPenalty += candidatePenalty;
                            }
                            if (useBendPenalty)
                            {
                                BendPenaltyInfo bendInfo = (BendPenaltyInfo)infoMap.Get(_node);
                                if (bendInfo != null)
                                {
                                    linkSegmentPenalty += bendInfo.GetPenalty();
                                }
                            }
                            currCost += linkSegmentPenalty;
                            edgeLength.SetDouble(_out, linkSegmentPenalty);
                            switch (currState)
                            {
                                case 0:
                                    if (IsCrossingCostEnabled())
                                    {
                                        InsertSplitNode(_node, n, splitMap, superSource, superTarget, costMap);
                                    }
                                    pq2.Add(_node, currCost);
                                    backwardCost.SetDouble(_node, currCost);
                                    nodeStates.SetInt(_node, 16);
                                    backwardPredecessorMap.Set(_node, _out);
                                    break;
                                case 16:
                                    if (currCost < pq2.GetPriority(_node))
                                    {
                                        pq2.DecreasePriority(_node, currCost);
                                        backwardCost.SetDouble(_node, currCost);
                                        backwardPredecessorMap.Set(_node, _out);
                                    }
                                    break;
                                // Meeting a forward-reached node. CanExtendSearch is called with
                                // _memo false, so its forward-predecessor walk starts from _node,
                                // which here lies on the forward side.
                                case 64:
                                case 192:
                                    bool connects = CanExtendSearch(
                                        n,
                                        nInfo,
                                        _node,
                                        vInfo,
                                        false,
                                        reverseMemo,
                                        rotateMemo);
                                    if (connects)
                                    {
                                        backwardPredecessorMap.Set(_node, _out);

                                        double penalty = currCost + forwardCost.GetDouble(_node);

                                        if (penalty < bestPath)
                                        {
                                            path = BuildPath(superSource, _node, superTarget);
                                            bestPath = penalty;
                                        }
                                    }
                                    break;
                            }
                        }
                        _out = considerOutEdges ? _out.NextOutEdge : _out.NextInEdge;
                    }
                }
                // Empty queues and the cut-off are the only ways out of the loop.
                entirelyDone = pq1.Empty && pq2.Empty || divertToPathBuilding;
            }
            if (path == null)
            {
                path = new EdgeList();
            }
            // Split cells are removed from the path while splitMap still holds its entries,
            // because RestoreSplitEdges clears the map.
            if (IsCrossingCostEnabled())
            {
                RemoveSplitCells(path, splitMap);
                RestoreSplitEdges(graph, splitMap);
            }
            return path;
        }

        /// <summary>
        /// Decides whether a forward half and a backward half may join at the two given nodes. It
        /// returns true without checks when there is no restriction or either node has no info.
        /// _memo true means _node is on the forward side; false means target is.
        /// </summary>
        private bool CanExtendSearch(
            Node _node,
            EdgeRouteInfo _node_forb,
            Node target,
            EdgeRouteInfo target_forb,
            bool _memo,
            bool reverseMemo,
            bool rotateMemo)
        {
            if (!HasPathRestriction() || target_forb == null || _node_forb == null)
            {
                return true;
            }
            // The forward-side node is walked back along forward predecessors to its nearest
            // non-horizontal info, whose min or max becomes targetZ2. MaxValue means no such info
            // was found, and the check is skipped.
            if (UsesHorizontalPorts())
            {
                double targetZ2 = double.MaxValue;
                EdgeRouteInfo treeINode = _memo ? _node_forb : target_forb;
                Node checkNode = _memo ? _node : target;
                while (treeINode != null && treeINode.IsHorizontal())
                {
                    Edge checkEdge = (Edge)forwardPredecessorMap.Get(checkNode);
                    checkNode = checkEdge == null ? null : checkEdge.GetOpposite(checkNode);
                    treeINode = checkNode == null ? null : (EdgeRouteInfo)infoMap.Get(checkNode);
                }
                if (treeINode != null)
                {
                    targetZ2 = reverseMemo ? treeINode.GetMax() : treeINode.GetMin();
                }
                if (targetZ2 != double.MaxValue)
                {
                    // The backward-side node is walked along backward predecessors in the same
                    // way. When it reaches a different info, its opposite bound must lie strictly
                    // beyond targetZ2.
                    EdgeRouteInfo treeI = _memo ? target_forb : _node_forb;
                    Node nodeI = _memo ? target : _node;
                    while (treeI != null && treeI.IsHorizontal())
                    {
                        Edge edgeI = (Edge)backwardPredecessorMap.Get(nodeI);
                        nodeI = edgeI == null ? null : edgeI.GetOpposite(nodeI);
                        treeI = nodeI == null ? null : (EdgeRouteInfo)infoMap.Get(nodeI);
                    }
                    if (treeI != null && treeI != treeINode)
                    {
                        double z = reverseMemo ? treeI.GetMin() : treeI.GetMax();
                        // Example without reversal: targetZ2 10 and z 15 allow the join; z 10
                        // rejects it because the comparison is strict.
                        bool good = reverseMemo ? z < targetZ2 : z > targetZ2;

                        if (!good)
                        {
                            return false;
                        }
                    }
                }
            }
            // The same test for vertical ports, with horizontal and non-horizontal swapped and
            // rotateMemo choosing the X bounds.
            if (UsesVerticalPorts())
            {
                double targetZ2 = double.MaxValue;
                EdgeRouteInfo treeINode = _memo ? _node_forb : target_forb;
                Node checkNode = _memo ? _node : target;
                while (treeINode != null && !treeINode.IsHorizontal())
                {
                    Edge checkEdge = (Edge)forwardPredecessorMap.Get(checkNode);
                    checkNode = checkEdge == null ? null : checkEdge.GetOpposite(checkNode);
                    treeINode = checkNode == null ? null : (EdgeRouteInfo)infoMap.Get(checkNode);
                }
                if (treeINode != null)
                {
                    targetZ2 = rotateMemo ? treeINode.GetMax() : treeINode.GetMin();
                }
                if (targetZ2 != double.MaxValue)
                {
                    EdgeRouteInfo treeI = _memo ? target_forb : _node_forb;
                    Node nodeI = _memo ? target : _node;
                    while (treeI != null && !treeI.IsHorizontal())
                    {
                        Edge edgeI = (Edge)backwardPredecessorMap.Get(nodeI);
                        nodeI = edgeI == null ? null : edgeI.GetOpposite(nodeI);
                        treeI = nodeI == null ? null : (EdgeRouteInfo)infoMap.Get(nodeI);
                    }
                    if (treeI != null && treeI != treeINode)
                    {
                        double z = rotateMemo ? treeI.GetMin() : treeI.GetMax();
                        bool good = rotateMemo ? z < targetZ2 : z > targetZ2;

                        if (!good)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Any value above zero turns on node splitting during the search and is the cost given to
        /// each link edge between split pieces.
        /// </summary>
        public virtual double CrossingCost
        {
            get
            {
                return crossingCostValue;
            }
            set
            {
                crossingCostValue = value;
            }
        }

        public virtual bool Rerouting
        {
            get
            {
                return reroutingEnabled;
            }
            set
            {
                reroutingEnabled = value;
            }
        }

        internal virtual bool IsCrossingCostEnabled()
        {
            return crossingCostValue > 0;
        }

        /// <summary>
        /// True when both ends map to the same non-null object in splitMap, which is how the link
        /// edges between pieces of one split node show up, since every piece maps to the node it
        /// came from. The comparison is by reference.
        /// </summary>
        internal virtual bool IsSplittedSuccessfulSplit(Edge e, IDataAccessor splitMap)
        {
            object s1 = splitMap.Get(e.Source);
            object s2 = splitMap.Get(e.Target);
            return (s1 != null && s1 == s2);
        }

        /// <summary>
        /// Undoes InsertSplitNode for the whole graph. Every node that maps to a different node is
        /// a created piece: its edges, except the links between pieces, are moved back to the
        /// original, and the piece is passed to splitNodeFactory.RemoveNode.
        /// </summary>
        internal virtual void RestoreSplitEdges(Graph rig, INodeMap splitMap)
        {
            // Edges are first copied into a buffer because ChangeEdge changes the in- and
            // out-lists being walked.
            Edge[] eE = EnsureEdgeBuffer(2 * geometry.E);
            INodeCursor _it = rig.CreateNodeCursor();
            while (_it.Ok)
            {
                Node n = _it.Node;
                Node mappedN = (Node)splitMap.Get(n);
                // A node mapped to itself is an original that kept its own edge group, so it stays
                // in place.
                if (mappedN != null && mappedN != n)
                {
                    int len2 = 0;
                    for (Edge e = n.FirstInEdge; e != null; e = e.NextInEdge)
                    {
                        eE[len2++] = e;
                    }
                    for (Edge _out = n.FirstOutEdge; _out != null; _out = _out.NextOutEdge)
                    {
                        eE[len2++] = _out;
                    }

                    for (int end = 0; end < len2; ++end)
                    {
                        Edge e = eE[end];
                        if (IsSplittedSuccessfulSplit(e, splitMap))
                        {
                            continue;
                        }
                        if (e.Source == n)
                        {
                            rig.ChangeEdge(e, mappedN, e.Target);
                        }
                        else
                        {
                            rig.ChangeEdge(e, e.Source, mappedN);
                        }
                    }
                    splitNodeFactory.RemoveNode(n);
                }
                _it.Next();
            }
            // All split entries are cleared afterwards, so the next InsertSplitNode call does not
            // find v already split.
            INodeCursor clearCursor = rig.CreateNodeCursor();
            while (clearCursor.Ok)
            {
                splitMap.Set(clearCursor.Node, null);
                clearCursor.Next();
            }
        }

        /// <summary>
        /// The list is walked from FirstCell through Previous, which leads toward the tail in this
        /// list. Cells whose edge joins two parts of the same split are dropped.
        /// </summary>
        internal virtual void RemoveSplitCells(EdgeList path, INodeMap splitMap)
        {
            LinkedNode firstCell = path.FirstCell;
            while (firstCell != null)
            {
                Edge cEdge = (Edge)firstCell.Info;
                Node source = (Node)splitMap.Get(cEdge.Source);
                Node target = (Node)splitMap.Get(cEdge.Target);
                // Both ends resolving to the same original through splitMap marks a link edge
                // added by splitting, which is not part of the real route.
                if (source != null && source == target)
                {
                    path.RemoveCell(firstCell);
                }
                firstCell = firstCell.Previous();
            }
        }

        /// <summary>
        /// Splits v into pieces along its sorted incident edges, with neighbouring pieces joined by
        /// edges costing crossingCostValue. Crossing v between edge groups then costs extra in the
        /// search. pred is the node whose search just reached v.
        /// </summary>
        internal virtual void InsertSplitNode(Node v, Node pred, INodeMap splitMap, Node source, Node target, IEdgeMap costMap)
        {
            EdgeRouteInfo vInfo = (EdgeRouteInfo)infoMap.Get(v);
            // Nodes without info are never split, and a node already in splitMap is split at most
            // once per search.
            if (vInfo == null || splitMap.Get(v) != null)
            {
                return;
            }
            IComparer edgePartnerComparator = new EdgeOrderComparer(this, v, source, vInfo);
            // Incident edges are buffered because ChangeEdge below moves them off v while the list
            // is in use.
            Edge[] incident = EnsureEdgeBuffer(v.Degree);
            int len = 0;
            for (Edge e = v.FirstInEdge; e != null; e = e.NextInEdge)
            {
                incident[len++] = e;
            }
            for (Edge _out = v.FirstOutEdge; _out != null; _out = _out.NextOutEdge)
            {
                incident[len++] = _out;
            }
            SortHelper.Sort(incident, 0, len, edgePartnerComparator);
            Node lastSplitNode = null;
            int firstUnmoved = 0;
            bool containsPred = false;
            int it = 0;
            while (it < len)
            {
                Edge curEdge = incident[it];
                Node partner = curEdge.GetOpposite(v);
                EdgeRouteInfo partnerInfo = (EdgeRouteInfo)infoMap.Get(partner);
                // A group ends at the last edge, or when the next partner's max exceeds this
                // partner's min by more than Epsilon.
                bool split = it == len - 1;
                if (!split)
                {
                    Node nextPartner = incident[it + 1].GetOpposite(v);
                    EdgeRouteInfo nextInfo = (EdgeRouteInfo)infoMap.Get(nextPartner);
                    if (nextInfo != null)
                    {
                        if (partnerInfo != null && nextInfo.GetMax() - partnerInfo.GetMin() > Epsilon)
                        {
                            split = true;
                        }
                        // A group also ends when the next partner has bounds that strictly contain
                        // v's range and maps to an original node other than sourceNode and
                        // targetNode.
                        if (nextInfo.hasBounds && vInfo.GetMax() < nextInfo.upperBound && vInfo.GetMin() > nextInfo.lowerBound)
                        {
                            Node original = (Node)originalNodeMap.Get(nextInfo);
                            if (original != null && original != sourceNode && original != targetNode)
                            {
                                split = true;
                            }
                        }
                    }
                }
                if (partner == pred)
                {
                    containsPred = true;
                }
                if (split)
                {
                    Node splitNode;
                    // The group containing pred keeps v itself, mapped to itself, so the edge the
                    // search arrived on stays attached to v.
                    if (containsPred)
                    {
                        splitNode = v;
                        splitMap.Set(splitNode, v);
                    }
                    else
                    {
                        // Every other group goes to a fresh node that shares v's info and starts
                        // with a clean search state. The edges from firstUnmoved through it are
                        // then moved onto it. Example: five edges with group ends at indexes 1 and
                        // 4, and pred in the second group: edges 0–1 move to a new node A, edges
                        // 2–4 stay on v, and a link A→v is added.
                        splitNode = splitNodeFactory.CreateNode();
                        infoMap.Set(splitNode, vInfo);
                        splitMap.Set(splitNode, v);
                        nodeStates.SetInt(splitNode, 0);
                        forwardCost.SetDouble(splitNode, double.PositiveInfinity);
                        backwardCost.SetDouble(splitNode, double.PositiveInfinity);
                        while (firstUnmoved <= it)
                        {
                            Edge refEdge = incident[firstUnmoved++];
                            if (refEdge.Source != v)
                            {
                                graph.ChangeEdge(refEdge, refEdge.Source, splitNode);
                            }
                            else
                            {
                                graph.ChangeEdge(refEdge, splitNode, refEdge.Target);
                            }
                        }
                    }
                    // firstUnmoved is set past this group even when it stayed on v, so its edges
                    // are never moved.
                    firstUnmoved = it + 1;
                    if (lastSplitNode != null)
                    {
                        Edge link = splitNodeFactory.CreateEdge(lastSplitNode, splitNode);
                        costMap.SetDouble(link, crossingCostValue);
                    }
                    lastSplitNode = splitNode;
                    containsPred = false;
                }
                it++;
            }
        }

        /// <summary>
        /// Routes the problem edges again by running the full routing pipeline, with the problem
        /// edges registered as selected. It returns without side effects when there are none.
        /// </summary>
        internal virtual void RerouteAllEdges()
        {
            EdgeList zeroCost = CollectProblemEdges();
            if (zeroCost.Empty)
            {
                return;
            }
            // ignoreFame marks the edges to reroute. Edges with no entry read as unmarked.
            IEdgeMap ignoreFame = geometry.CreateEdgeMap();
            IEdgeCursor it = zeroCost.Edges();
            while (it.Ok)
            {
                Edge e = it.Edge;
                ignoreFame.SetBool(e, true);
                if (markSplitEdges)
                {
                    if (!edgeCostMap.GetBool(e))
                    {
                        ApplyEdgePorts(e, geometry);
                    }
                }
                it.Next();
            }
            // When a problem edge's end node carries the role mark, every edge at that node is
            // marked too, so those edges are rerouted along with it.
            IEdgeCursor outer = zeroCost.Edges();
            while (outer.Ok)
            {
                Edge potLoop = outer.Edge;
                if (HasNodeRoleMark(potLoop.Source))
                {
                    for (IEdgeCursor sc = potLoop.Source.CreateEdgeCursor(); sc.Ok; sc.Next())
                    {
                        ignoreFame.SetBool(sc.Edge, true);
                    }
                }
                if (HasNodeRoleMark(potLoop.Target))
                {
                    for (IEdgeCursor tc = potLoop.Target.CreateEdgeCursor(); tc.Ok; tc.Next())
                    {
                        ignoreFame.SetBool(tc.Edge, true);
                    }
                }
                outer.Next();
            }
            // The existing provider under the selected-edges key and layoutMode2 are saved, so
            // both can be put back after the run.
            object spKey = SelectedEdgesDpKey;
            IDataAccessor oldSpMap = geometry.GetDataProvider(spKey);
            sbyte statusBackup = layoutMode2;
            layoutMode2 = 2;
            geometry.AddDataProvider(spKey, ignoreFame);

            // The pipeline runs in a fixed order: maps restored, routing initialised, grid built,
            // then all edges routed. It reads ignoreFame under the swapped key.
            RestoreGraphMaps();
            InitializeRouting();
            BuildRoutingGrid();
            RouteAllEdges();

            // The mode and the previous provider are put back, and only then is the temporary map
            // disposed.
            layoutMode2 = statusBackup;
            geometry.RemoveDataProvider(spKey);
            if (oldSpMap != null)
            {
                geometry.AddDataProvider(spKey, oldSpMap);
            }
            geometry.DisposeEdgeMap(ignoreFame);
        }
    }
}
