/*
 * Computes where a routed edge meets a node and builds the graph that routing runs on. Cells come
 * from a context object and each gets one node in a new graph. gridRouter maps each cell to its
 * node and edgeRouteSelection maps each node back to its cell. Overlapping neighbour cells are
 * joined by edges, and per-node and per-edge maps are then allocated for the later search. The
 * anchor helpers either snap a coordinate to multiples of currentStep from gridOrigin, or keep it
 * borderCapacity inside the span from deq to b; already-used positions in k() entries are avoided.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Router {

   public partial class OrthogonalEdgeRouter : RouterBase
   {
      /// <summary>
      /// Snaps into the route's span on the x axis when horizontal is set, otherwise the y axis.
      /// With fromStart it gives the first grid line at or after deq; without it, the last grid
      /// line strictly before b. Example: origin 0, step 10, deq.a 23: the grid line at or below is
      /// 20, which is under 23, so 30 is returned; deq.a 20 gives 20 itself.
      /// </summary>
      private double SnapCoordinate(NodeRouteInfo2 route, bool horizontal, bool fromStart)
      {
         int index;
         double position;
         if (horizontal)
         {
            if (fromStart)
            {
               index = ConvertUtil.a(System.Math.Floor((route.deq.a - gridOrigin.a) / currentStep));
               position = index * currentStep + gridOrigin.a;
               if (position < route.deq.a)
               {
                  position = position + currentStep;
               }
            }
            else
            {
               index = ConvertUtil.a(System.Math.Floor((route.b.a - gridOrigin.a) / currentStep));
               position = index * currentStep + gridOrigin.a;
               // The end side uses >=, so an end lying exactly on a grid line steps back one line.
               // With b.a 50 and step 10, the result is 40, not 50.
               if (position >= route.b.a)
               {
                  position = position - currentStep;
               }
            }
         }
         else
         {
            if (fromStart)
            {
               index = ConvertUtil.a(System.Math.Floor((route.deq.b - gridOrigin.b) / currentStep));
               position = index * currentStep + gridOrigin.b;
               if (position < route.deq.b)
               {
                  position = position + currentStep;
               }
            }
            else
            {
               index = ConvertUtil.a(System.Math.Floor((route.b.b - gridOrigin.b) / currentStep));
               position = index * currentStep + gridOrigin.b;
               if (position >= route.b.b)
               {
                  position = position - currentStep;
               }
            }
         }
         // When j() holds, the snapped value is passed on so a line that another entry already
         // holds can be moved by one step.
         if (((NodeRouteInfo)(object)route).j())
         {
            position = FindFreeGridPosition(position, route, fromStart);
         }
         return position;
      }

      /// <summary>
      /// Takes s() when aa() is true and r() otherwise, and looks for the closest line that
      /// FindNearestGridLine builds from that value.
      /// </summary>
      private double GetNearestFreeGridLine(NodeRouteInfo2 route)
      {
         double center;
         if (route.aa())
         {
            center = route.s();
         }
         else
         {
            center = route.r();
         }
         double coordinate = center;
         return FindNearestGridLine(route, coordinate);
      }

      /// <summary>
      /// Builds lines that start borderCapacity past the start side and are spaced 2 *
      /// borderCapacity apart, then returns the one closest to coordinate. Example: span 0 to 30
      /// and borderCapacity 5 give 5, 15, 25; coordinate 18 returns 15.
      /// </summary>
      private double FindNearestGridLine(NodeRouteInfo2 route, double coordinate)
      {
         zaldaNia.jalsaTro.Algorithms.PointPath lines = new zaldaNia.jalsaTro.Algorithms.PointPath();
         double start;
         if (route.aa())
         {
            start = route.deq.a;
         }
         else
         {
            start = route.deq.b;
         }
         double first = start + borderCapacity;
         double nearest = first;
         double end;
         if (route.aa())
         {
            end = route.b.a;
         }
         else
         {
            end = route.b.b;
         }
         // The end bound is inclusive, so a line that falls exactly on the span's end is still a
         // candidate.
         for (double line = first; line <= end; line = line + 2d * borderCapacity)
         {
            lines.Add(line);
         }
         // nearest starts at the first line, so a span too short for any line still returns start
         // + borderCapacity. The strict < keeps the earlier line on ties, so 10 between 5 and 15
         // gives 5.
         double bestDistance = System.Math.Abs(coordinate - nearest);
         for (zaldaNia.jalsaTro.Algorithms.ICursor cursor = lines.Cursor(); cursor.IsValid; cursor.Next())
         {
            double line = ConvertUtil.e((System.IConvertible)cursor.Current);
            if (System.Math.Abs(coordinate - line) < bestDistance)
            {
               bestDistance = System.Math.Abs(coordinate - line);
               nearest = line;
            }
         }
         return nearest;
      }

      private double GetNearestGridLine(NodeRouteInfo2 route)
      {
         double center;
         if (route.aa())
         {
            center = route.s();
         }
         else
         {
            center = route.r();
         }
         double coordinate = center;
         return ChooseGridLine(route, coordinate);
      }

      /// <summary>
      /// Chooses a line from the list h(route) returns. An entry already recorded for
      /// connectingEdge wins first; otherwise the line closest to coordinate is taken, after lines
      /// used by entries are dropped.
      /// </summary>
      private double ChooseGridLine(NodeRouteInfo2 route, double coordinate)
      {
         NodeRouteInfo info = (NodeRouteInfo)(object)route;
         zaldaNia.jalsaTro.Algorithms.PointPath lines = h(route);
         // A null list from h(route) cannot be searched, so the call fails at once instead of
         // returning coordinate.
         if (lines == null)
         {
            throw new System.InvalidOperationException("No grid lines available.");
         }
         double result = coordinate;
         // Without j() the k() entries are not consulted and only the nearest-line search below
         // runs.
         if (info.j())
         {
            zaldaNia.jalsaTro.Algorithms.PointPath entries = info.k();
            zaldaNia.jalsaTro.Algorithms.ICursor entryCursor = entries.Cursor();
            bool found = false;
            zaldaNia.jalsaTro.Algorithms.PointPath candidates = new zaldaNia.jalsaTro.Algorithms.PointPath();
            // Gathers every entry whose a is connectingEdge; entries for other edges matter only
            // to the removal step further down.
            for (; entryCursor.IsValid; entryCursor.Next())
            {
               NodeRouteInfo.GridLineEntry entry = (NodeRouteInfo.GridLineEntry)entryCursor.Current;
               if (entry.a == connectingEdge)
               {
                  candidates.Add(entry);
               }
            }
            // A lone matching entry is used as it is, without comparing its d to
            // considerEdgeLabels.
            if (candidates.Count == 1)
            {
               NodeRouteInfo.GridLineEntry single = (NodeRouteInfo.GridLineEntry)candidates.First;
               if (single.a == connectingEdge)
               {
                  found = true;
                  result = single.b;
               }
            }
            else
            {
               // With several matches, the first whose d equals considerEdgeLabels is used. With
               // no match at all the loop does nothing and the search continues.
               for (zaldaNia.jalsaTro.Algorithms.ICursor candidateCursor = candidates.Cursor(); candidateCursor.IsValid && !found; candidateCursor.Next())
               {
                  NodeRouteInfo.GridLineEntry candidate = (NodeRouteInfo.GridLineEntry)candidateCursor.Current;
                  if (candidate.a == connectingEdge && candidate.d == considerEdgeLabels)
                  {
                     found = true;
                     result = candidate.b;
                  }
               }
            }
            if (found)
            {
               return result;
            }
            entryCursor.Clone();
            // For each entry this cursor visits, every line within 0.5 of that entry's b is
            // dropped, so the edge is not put on a line already in use.
            for (; entryCursor.IsValid && !lines.Empty; entryCursor.Next())
            {
               double used = ((NodeRouteInfo.GridLineEntry)entryCursor.Current).b;
               for (zaldaNia.jalsaTro.Algorithms.ICursor lineCursor = lines.Cursor(); lineCursor.IsValid; lineCursor.Next())
               {
                  double line = ConvertUtil.e((System.IConvertible)lineCursor.Current);
                  if (System.Math.Abs(used - line) <= 0.5)
                  {
                     lines.RemoveAt(lineCursor);
                  }
               }
            }
         }
         // The call fails rather than fall back to coordinate once no line is left.
         if (lines.Empty)
         {
            throw new System.InvalidOperationException("All grid lines removed.");
         }
         // Plain nearest search from positive infinity; on equal distances the earlier line in the
         // list is kept.
         double bestDistance = double.PositiveInfinity;
         result = coordinate;
         for (zaldaNia.jalsaTro.Algorithms.ICursor cursor = lines.Cursor(); cursor.IsValid; cursor.Next())
         {
            double line = ConvertUtil.e((System.IConvertible)cursor.Current);
            if (System.Math.Abs(line - coordinate) < bestDistance)
            {
               bestDistance = System.Math.Abs(line - coordinate);
               result = line;
            }
         }
         return result;
      }

      /// <summary>
      /// Returns position unchanged if connectingEdge already holds it with the same
      /// considerEdgeLabels value. Otherwise, if the cursor next reaches an entry at that exact
      /// position, moves one currentStep toward b when fromStart and toward deq when not.
      /// </summary>
      private double FindFreeGridPosition(double position, NodeRouteInfo2 route, bool fromStart)
      {
         double lower = route.z();
         double upper = route.q();
         NodeRouteInfo info = (NodeRouteInfo)(object)route;
         zaldaNia.jalsaTro.Algorithms.PointPath entries = info.k();
         bool found = false;
         zaldaNia.jalsaTro.Algorithms.ICursor cursor = entries.Cursor();
         // The match needs exact equality of edge, position and d, so a position that differs only
         // by rounding is not treated as this edge's own.
         for (; cursor.IsValid && !found; cursor.Next())
         {
            NodeRouteInfo.GridLineEntry entry = (NodeRouteInfo.GridLineEntry)cursor.Current;
            if (entry.a == connectingEdge && entry.b == position && entry.d == considerEdgeLabels)
            {
               found = true;
            }
         }
         if (found)
         {
            return position;
         }
         double original = position;
         cursor.Clone();
         for (; cursor.IsValid && !found; cursor.Next())
         {
            NodeRouteInfo.GridLineEntry entry = (NodeRouteInfo.GridLineEntry)cursor.Current;
            // Only the first entry at position causes a move. found then ends the loop, so the
            // value is shifted at most once and never checked again.
            if (entry.b == position)
            {
               double previous = position;
               int step;
               if (fromStart)
               {
                  step = currentStep;
               }
               else
               {
                  step = -currentStep;
               }
               position = previous + step;
               // The moved value must stay within [z(), q()). Example: position 30, step 10, q()
               // 40 gives 40, which is rejected, so 30 is kept.
               if (position < lower || position >= upper)
               {
                  position = original;
               }
               found = true;
            }
         }
         return position;
      }

      /// <summary>
      /// Gives the point where the edge meets node for this route. When aa() holds, x is chosen
      /// along the route span and y comes from node; otherwise the roles swap. The mode flags are
      /// tested in order: short path, then middle or balanced, then a default that uses the start
      /// side.
      /// </summary>
      private zaldaNia.jalsaTro.Algorithms.Geometry.Point2D ComputeRouteAnchor(zaldaNia.jalsaTro.Algorithms.Node node, NodeRouteInfo2 route, zaldaNia.jalsaTro.Algorithms.Geometry.Point2D reference)
      {
         double anchorX = 0d;
         double anchorY = 0d;
         if (route.aa())
         {
            if (gridRouting)
            {
               if (isPreferShortPath)
               {
                  // With bn set, the node's own coordinate esnghqqrop(node) is the target of the
                  // line search instead of the span ends.
                  if (bn)
                  {
                     anchorX = ChooseGridLine(route, graphData.esnghqqrop(node));
                  }
                  else if (System.Math.Abs(route.deq.a - reference.a) <= System.Math.Abs(route.b.a - reference.a))
                  {
                     anchorX = SnapCoordinate(route, true, true);
                  }
                  else
                  {
                     anchorX = SnapCoordinate(route, true, false);
                  }
               }
               else if (isPreferMiddle || isBalanced)
               {
                  if (bn)
                  {
                     anchorX = ChooseGridLine(route, graphData.esnghqqrop(node));
                  }
                  else
                  {
                     anchorX = GetNearestGridLine(route);
                  }
               }
               else
               {
                  anchorX = SnapCoordinate(route, true, true);
               }
            }
            else if (isPreferShortPath)
            {
               if (bn)
               {
                  double center = graphData.esnghqqrop(node);
                  double low = center - borderCapacity;
                  double high = center + borderCapacity;
                  // Uses the node center if a borderCapacity margin fits both sides; otherwise
                  // pulls in from the side that overflows. Example: span 0 to 20, margin 5, center
                  // 18: 23 passes 20, so 15 is used.
                  if (low >= route.deq.a && high <= route.b.a)
                  {
                     anchorX = center;
                  }
                  else if (low >= route.deq.a)
                  {
                     anchorX = route.b.a - borderCapacity;
                  }
                  else
                  {
                     anchorX = route.deq.a + borderCapacity;
                  }
                  // A span narrower than twice the margin can push the value outside; s() replaces
                  // it. Span 0 to 4 with margin 5 gives 5, so s() is used.
                  if (anchorX < route.deq.a || anchorX > route.b.a)
                  {
                     anchorX = route.s();
                  }
               }
               else if (System.Math.Abs(route.deq.a - reference.a) <= System.Math.Abs(route.b.a - reference.a))
               {
                  anchorX = route.deq.a + borderCapacity;
               }
               else
               {
                  anchorX = route.b.a - borderCapacity;
               }
            }
            else if (isPreferMiddle || isBalanced)
            {
               // Same clamping as the short-path case, but when bn is not set the start value is
               // s() rather than a node coordinate.
               double center;
               if (bn)
               {
                  center = graphData.esnghqqrop(node);
               }
               else
               {
                  center = route.s();
               }
               double low = center - borderCapacity;
               double high = center + borderCapacity;
               if (low >= route.deq.a && high <= route.b.a)
               {
                  anchorX = center;
               }
               else if (low >= route.deq.a)
               {
                  anchorX = route.b.a - borderCapacity;
               }
               else
               {
                  anchorX = route.deq.a + borderCapacity;
               }
               if (anchorX < route.deq.a || anchorX > route.b.a)
               {
                  anchorX = route.s();
               }
            }
            else
            {
               // Neither mode flag is set, so the anchor is simply borderCapacity past the start
               // of the span.
               anchorX = route.deq.a + borderCapacity;
            }

            // With inner ports the node's jjdradtjfl value is used. Otherwise the route's deq.b
            // picks hkab(node) or hkab(node) + lksofokrf(node).
            if (innerPortsEnabled)
            {
               anchorY = graphData.jjdradtjfl(node);
            }
            else if (route.deq.b < graphData.hkab(node))
            {
               anchorY = graphData.hkab(node);
            }
            else
            {
               anchorY = graphData.hkab(node) + graphData.lksofokrf(node);
            }
         }
         else
         {
            // Mirror of the branch above on the y values deq.b and b.b, with jjdradtjfl(node) as
            // the node coordinate and r() as fallback.
            if (gridRouting)
            {
               if (isPreferShortPath)
               {
                  if (bn)
                  {
                     // Unlike the x branch, bn here calls GetNearestGridLine, which searches from
                     // r() rather than from the node coordinate.
                     anchorY = GetNearestGridLine(route);
                  }
                  else if (System.Math.Abs(route.deq.b - reference.b) <= System.Math.Abs(route.b.b - reference.b))
                  {
                     anchorY = SnapCoordinate(route, false, true);
                  }
                  else
                  {
                     anchorY = SnapCoordinate(route, false, false);
                  }
               }
               else if (isPreferMiddle || isBalanced)
               {
                  if (bn)
                  {
                     anchorY = ChooseGridLine(route, graphData.jjdradtjfl(node));
                  }
                  else
                  {
                     anchorY = GetNearestGridLine(route);
                  }
               }
               else
               {
                  anchorY = SnapCoordinate(route, false, true);
               }
            }
            else if (isPreferShortPath)
            {
               if (bn)
               {
                  double center = graphData.jjdradtjfl(node);
                  double low = center - borderCapacity;
                  double high = center + borderCapacity;
                  if (low >= route.deq.b && high <= route.b.b)
                  {
                     anchorY = center;
                  }
                  else if (low >= route.deq.b)
                  {
                     anchorY = route.b.b - borderCapacity;
                  }
                  else
                  {
                     anchorY = route.deq.b + borderCapacity;
                  }
                  if (anchorY < route.deq.b || anchorY > route.b.b)
                  {
                     anchorY = route.r();
                  }
               }
               else if (System.Math.Abs(route.deq.b - reference.b) <= System.Math.Abs(route.b.b - reference.b))
               {
                  anchorY = route.deq.b + borderCapacity;
               }
               else
               {
                  anchorY = route.b.b - borderCapacity;
               }
            }
            else if (isPreferMiddle || isBalanced)
            {
               double center;
               if (bn)
               {
                  center = graphData.jjdradtjfl(node);
               }
               else
               {
                  center = route.r();
               }
               double low = center - borderCapacity;
               double high = center + borderCapacity;
               if (low >= route.deq.b && high <= route.b.b)
               {
                  anchorY = center;
               }
               else if (low >= route.deq.b)
               {
                  anchorY = route.b.b - borderCapacity;
               }
               else
               {
                  anchorY = route.deq.b + borderCapacity;
               }
               if (anchorY < route.deq.b || anchorY > route.b.b)
               {
                  anchorY = route.r();
               }
            }
            else
            {
               anchorY = route.deq.b + borderCapacity;
            }

            // The other coordinate comes from node: esnghqqrop(node) with inner ports, otherwise
            // ffaj(node) or ffaj(node) + aqqlphgj(node), chosen by the route's deq.a.
            if (innerPortsEnabled)
            {
               anchorX = graphData.esnghqqrop(node);
            }
            else if (route.deq.a < graphData.ffaj(node))
            {
               anchorX = graphData.ffaj(node);
            }
            else
            {
               anchorX = graphData.ffaj(node) + graphData.aqqlphgj(node);
            }
         }
         return new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(anchorX, anchorY);
      }

      /// <summary>
      /// Passes each edge in edges to graph.dctsqoftbh, then passes each edge of
      /// node.qetabofqmmnpr() the same way.
      /// </summary>
      private void DeleteIncidentEdges(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.EdgeList edges)
      {
         for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = edges.Edges(); cursor.IsValid; cursor.Next())
         {
            zaldaNia.jalsaTro.Algorithms.Edge edge = cursor.Edge;
            graph.dctsqoftbh(edge);
         }
         // The second pass runs only when node still reports a degree above zero after the listed
         // edges have been handled.
         if (node.Degree > 0)
         {
            for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = node.qetabofqmmnpr(); cursor.IsValid; cursor.Next())
            {
               zaldaNia.jalsaTro.Algorithms.Edge edge = cursor.Edge;
               graph.dctsqoftbh(edge);
            }
         }
      }

      /// <summary>
      /// Reads the EdgeInfo stored for source in groupMap and links target to the cells in its four
      /// lists dbv, dbx, dbz and dcb. No port info is attached to these edges.
      /// </summary>
      private void AddEdgesBetween(zaldaNia.jalsaTro.Algorithms.Node source, zaldaNia.jalsaTro.Algorithms.Node target, zaldaNia.jalsaTro.Algorithms.EdgeList edges)
      {
         EdgeInfo info = (EdgeInfo)groupMap.Get(source);
         AddGridEdges(info.dbv, target, edges, null);
         AddGridEdges(info.dbx, target, edges, null);
         AddGridEdges(info.dbz, target, edges, null);
         AddGridEdges(info.dcb, target, edges, null);
      }

      /// <summary>
      /// Adds an edge from node to the routing-graph node of each usable cell, records it in edges
      /// and, when portInfo is given, registers it in portRegistry. An empty list adds nothing, and
      /// null cells are skipped.
      /// </summary>
      private void AddGridEdges(zaldaNia.jalsaTro.Algorithms.PointPath cells, zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.EdgeList edges, PortInfo portInfo)
      {
         if (cells.Count == 0)
         {
            return;
         }
         if (gridRouting)
         {
            for (zaldaNia.jalsaTro.Algorithms.ICursor cursor = cells.Cursor(); cursor.IsValid; cursor.Next())
            {
               NodeRouteInfo2 cell = (NodeRouteInfo2)cursor.Current;
               if (cell == null)
               {
                  continue;
               }
               // In grid mode a cell is linked only when a(z(), q()) is above zero.
               int lineCount = a(cell.z(), cell.q());
               if (lineCount > 0)
               {
                  // The cell node comes from gridRouter, which BuildRoutingGraph fills, so this
                  // must run after the routing graph is built.
                  zaldaNia.jalsaTro.Algorithms.Node cellNode = (zaldaNia.jalsaTro.Algorithms.Node)gridRouter.Get(cell);
                  zaldaNia.jalsaTro.Algorithms.Edge edge = graph.CreateEdge(node, cellNode);
                  edges.Add(edge);
                  if (portInfo != null)
                  {
                     portRegistry.Put(edge, portInfo);
                  }
               }
            }
         }
         else
         {
            // Without the grid, a cell is linked when p() reaches borderCapacity + 1, for example
            // 6 with a capacity of 5; smaller cells are linked only if their f flag is set.
            double minimumSize = borderCapacity + 1d;
            for (zaldaNia.jalsaTro.Algorithms.ICursor cursor = cells.Cursor(); cursor.IsValid; cursor.Next())
            {
               NodeRouteInfo2 cell = (NodeRouteInfo2)cursor.Current;
               if (cell == null)
               {
                  continue;
               }
               bool connect;
               if (cell.p() >= minimumSize)
               {
                  connect = true;
               }
               else
               {
                  connect = cell.f;
               }
               if (connect)
               {
                  zaldaNia.jalsaTro.Algorithms.Node cellNode = (zaldaNia.jalsaTro.Algorithms.Node)gridRouter.Get(cell);
                  zaldaNia.jalsaTro.Algorithms.Edge edge = graph.CreateEdge(node, cellNode);
                  edges.Add(edge);
                  if (portInfo != null)
                  {
                     portRegistry.Put(edge, portInfo);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Walks edges as a path from start: ronektcm gives the node after current on each edge. It
      /// returns the cells that edgeRouteSelection holds for those nodes, in path order.
      /// </summary>
      private zaldaNia.jalsaTro.Algorithms.PointPath CollectEdgeTargets(zaldaNia.jalsaTro.Algorithms.EdgeList edges, zaldaNia.jalsaTro.Algorithms.Node start)
      {
         zaldaNia.jalsaTro.Algorithms.PointPath result = new zaldaNia.jalsaTro.Algorithms.PointPath();
         zaldaNia.jalsaTro.Algorithms.Node current = start;
         for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = edges.Edges(); cursor.IsValid; cursor.Next())
         {
            zaldaNia.jalsaTro.Algorithms.Edge edge = cursor.Edge;
            zaldaNia.jalsaTro.Algorithms.Node next = edge.ronektcm(current);
            NodeRouteInfo2 route;
            route = (NodeRouteInfo2)edgeRouteSelection.Get(next);
            if (route == null)
            {
               // The walk stops at the first node with no cell recorded, so only the leading run
               // of mapped nodes is returned.
               break;
            }

            result.Add(route);
            current = next;
         }

         return result;
      }

      /// <summary>
      /// Partitions graphData's edges into two lists by a flag that pebcjgiibpommjakq writes into a
      /// bool map. Flagged edges go to index 0 and all others to index 1.
      /// </summary>
      private zaldaNia.jalsaTro.Algorithms.EdgeList[] SplitEdgesByFlag()
      {
         // The flag map is backed by an array of length graphData.E, one slot per edge of
         // graphData.
         zaldaNia.jalsaTro.Algorithms.IEdgeMap flags = zaldaNia.jalsaTro.Algorithms.Util.nfts.rpjoijdgibrrtrrbta(new bool[graphData.E]);
         pebcjgiibpommjakq(flags);
         zaldaNia.jalsaTro.Algorithms.EdgeList[] result = new zaldaNia.jalsaTro.Algorithms.EdgeList[2];
         result[0] = new zaldaNia.jalsaTro.Algorithms.EdgeList();
         result[1] = new zaldaNia.jalsaTro.Algorithms.EdgeList();
         for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = graphData.qetabofqmmnpr(); cursor.IsValid; cursor.Next())
         {
            if (flags.GetBool(cursor.Edge))
            {
               result[0].Add(cursor.Edge);
            }
            else
            {
               result[1].Add(cursor.Edge);
            }
         }

         return result;
      }

      /// <summary>
      /// Builds a new routing graph: one node per cell whose z() differs from q(), with edges
      /// between overlapping neighbour cells. It then allocates the maps the later search uses on
      /// that graph.
      /// </summary>
      private void BuildRoutingGraph()
      {
         RoutingContext context = l();
         sweeplineRunTimer = new PathBuilder();
         // The PathBuilder made before context.ac() and its e() call right after bracket that one
         // call.
         context.ac();
         sweeplineRunTimer.e();
         // The cell lists, neighbour map, nodeInfoMap and groupMap are read only after
         // context.ac() has run.
         zaldaNia.jalsaTro.Algorithms.PointPath cells = context.aa();
         zaldaNia.jalsaTro.Algorithms.PointPath freeCells = context.z();
         zaldaNia.jalsaTro.Algorithms.IDataMapReader neighbours = context.ab();
         nodeInfoMap = context.ad();
         groupMap = context.ae();
         if (printTiming)
         {
            System.Console.Out.Write(context.af());
         }

         rigPreparationTimer = new PathBuilder();
         // The old map is handed to the old graph before both are replaced; doing it after the new
         // Graph is assigned would hand it to the wrong graph.
         if (edgeRouteSelection != null && graph != null)
         {
            graph.ffdasmrfprlscf(edgeRouteSelection);
         }
         graph = new zaldaNia.jalsaTro.Algorithms.Graph();
         edgeRouteSelection = graph.offdnherdbpbh();
         gridRouter = new GridRoutingHelper();
         rigPreparationTimer.e();
         rigBuildTimer = new PathBuilder();

         // Free cells get nodes first, with no edges of their own here, so the neighbour search
         // below can find them through gridRouter.
         for (zaldaNia.jalsaTro.Algorithms.ICursor cursor = freeCells.Cursor(); cursor.IsValid; cursor.Next())
         {
            NodeRouteInfo2 cell = (NodeRouteInfo2)cursor.Current;
            // With edgeState set, a cell that TryRouteNode rejects is flagged with
            // SetEdgeListFlags and gets no node.
            if (edgeState != 0 && !TryRouteNode(cell))
            {
               SetEdgeListFlags(cell);
               continue;
            }
            // A cell whose z() equals q() is left out of the graph.
            if (cell.z() != cell.q())
            {
               zaldaNia.jalsaTro.Algorithms.Node cellNode = graph.tpeofjrqdn();
               gridRouter.a(cell, cellNode);
               edgeRouteSelection.Set(cellNode, cell);
            }
         }

         for (zaldaNia.jalsaTro.Algorithms.ICursor cursor = cells.Cursor(); cursor.IsValid; cursor.Next())
         {
            NodeRouteInfo2 cell = (NodeRouteInfo2)cursor.Current;
            if (edgeState != 0 && !TryRouteNode(cell))
            {
               SetEdgeListFlags(cell);
               continue;
            }
            if (cell.z() == cell.q())
            {
               continue;
            }
            // Each node is registered in both directions, cell to node in gridRouter and node to
            // cell in edgeRouteSelection, which CollectEdgeTargets and AddGridEdges rely on.
            zaldaNia.jalsaTro.Algorithms.Node cellNode = graph.tpeofjrqdn();
            gridRouter.a(cell, cellNode);
            edgeRouteSelection.Set(cellNode, cell);
            zaldaNia.jalsaTro.Util.Geom.caclehkanbe.Double bounds = new zaldaNia.jalsaTro.Util.Geom.caclehkanbe.Double(cell.deq.a, cell.deq.b, cell.b.a - cell.deq.a, cell.b.b - cell.deq.b);
            for (zaldaNia.jalsaTro.Algorithms.ICursor neighbourCursor = ((zaldaNia.jalsaTro.Algorithms.PointPath)neighbours.Get(cell)).Cursor(); neighbourCursor.IsValid; neighbourCursor.Next())
            {
               NodeRouteInfo2 neighbour = (NodeRouteInfo2)neighbourCursor.Current;
               if (neighbour.z() == neighbour.q())
               {
                  continue;
               }
               zaldaNia.jalsaTro.Util.Geom.caclehkanbe.Double neighbourBounds = new zaldaNia.jalsaTro.Util.Geom.caclehkanbe.Double(neighbour.deq.a, neighbour.deq.b, neighbour.b.a - neighbour.deq.a, neighbour.b.b - neighbour.deq.b);
               zaldaNia.jalsaTro.Algorithms.Node neighbourNode = (zaldaNia.jalsaTro.Algorithms.Node)gridRouter.Get(neighbour);
               // A neighbour has a node only if it was a free cell or came earlier in this loop.
               // Later neighbours are linked when their own turn comes, so symmetric neighbour
               // lists yield one edge per pair.
               if (neighbourNode != null && bounds.tekdsjppsj(neighbourBounds))
               {
                  graph.CreateEdge(cellNode, (zaldaNia.jalsaTro.Algorithms.Node)gridRouter.Get(neighbour));
               }
            }
         }

         rigBuildTimer.e();
         // Node and edge counts are read before any terminal edges are added, so they describe the
         // bare cell graph.
         gridRows = graph.NodeCount;
         initialRigEdgeCount = graph.EdgeCount;
         // These node and edge maps are created only after the graph's nodes and edges exist;
         // status starts at 0 and distances and costs at 0.0.
         nodeStatus = new zaldaNia.jalsaTro.Algorithms.Util.nfts.tlmfpbeaehbeqpmqnaqcs(graph.offdnherdbpbh(), 0);
         succEdgeMap = graph.offdnherdbpbh();
         predEdgeMap = graph.offdnherdbpbh();
         targetDistances = new zaldaNia.jalsaTro.Algorithms.Util.nfts.mscpfsacehjtielqhdoejfqg(graph.offdnherdbpbh(), 0d);
         sourceDistances = new zaldaNia.jalsaTro.Algorithms.Util.nfts.mscpfsacehjtielqhdoejfqg(graph.offdnherdbpbh(), 0d);
         edgeCosts = new zaldaNia.jalsaTro.Algorithms.Util.nfts.mscpfsacehjtielqhdoejfqg(graph.oimdrdfneblet(), 0d);
         costMap = new zaldaNia.jalsaTro.Algorithms.Util.nfts.mscpfsacehjtielqhdoejfqg(graph.oimdrdfneblet(), 0d);
         // The split map and ChannelRouter are created only when HasCrossingCost() is true, and
         // otherwise keep their previous values.
         if (HasCrossingCost())
         {
            splitMap = graph.offdnherdbpbh();
            splitter = new ChannelRouter(graph);
         }
      }
   }
}
