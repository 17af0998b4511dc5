/*
 * Removes selected bends from edges while trying to keep orthogonal edge paths orthogonal.
 * EnsureOrthogonalEditing groups the bends that are in the graph and accepted by containsFunc by
 * their owner edge, then splits each edge's bends into runs of consecutive indices. Each run is
 * either removed outright (non-orthogonal end segment, small self-loop) or widened by
 * ExpandSection, after which its first bend is moved to a corner and the rest are removed. The
 * orientation provider is prepared per edge before sections are built and invalidated after each
 * section changes the edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;
using zaldaNia.Graph.Model;

namespace zaldaNia.Utils
{
  internal class GraphEditorAutomation
  {
    /// <summary>
    /// Removes the bends that are still in the graph and accepted by containsFunc, calling the
    /// optional callbacks around each removal.
    /// </summary>
    internal static void RemoveBends(IGraph graph, IEnumerable<IBend> bends, Predicate<IModelItem> containsFunc, Action<IModelItem> beforeRemove, Action<IModelItem> afterRemove)
    {
      // Copies the bends first, so callers may pass an edge's live bend list, as the self-loop
      // case does, while bends are being removed from it.
      IBend[] items = bends.ToArray();
      for (int i = 0; i < items.Length; i++)
      {
        IBend bend = items[i];
        if (!graph.Contains(bend)) continue;
        if (containsFunc.Invoke(bend))
        {
          if (beforeRemove != null) beforeRemove.Invoke(bend);
          graph.Remove(bend);
          if (afterRemove != null) afterRemove.Invoke(bend);
        }
      }
    }

    internal static void EnsureOrthogonalEditing(IGraph graph, IEnumerable<IBend> bends, Predicate<IModelItem> containsFunc, Action<IModelItem> beforeRemove, Action<IModelItem> afterRemove, ISegmentOrientationProvider orientations)
    {
      Dictionary<IEdge, List<IBend>> affected = new Dictionary<IEdge, List<IBend>>();
      using (IEnumerator<IBend> bendEnum = bends.GetEnumerator())
      {
        while (bendEnum.MoveNext())
        {
          IBend bend = bendEnum.Current;
          if (graph.Contains(bend))
          {
            if (containsFunc.Invoke(bend))
            {
              IBend b = bend;
              IEdge o = b.Owner;

              if (!affected.ContainsKey(o))
                affected[o] = new List<IBend>();

              affected[o].Add(b);
            }
          }
        }
      }
      // Sections are all computed before any removal, so a bend removed while handling an earlier
      // section may still be listed in a later one.
      foreach (KeyValuePair<IEdge, List<IBend>> dat in affected)
      {
        foreach (List<IBend> section in GetContinuousSections(dat.Value, graph, dat.Key, orientations))
        {
          foreach (IBend bend in section.ToArray())
          {
            // A null owner marks a bend that was already removed by an earlier section of the same
            // edge, so it is dropped here.
            if (bend.Owner == null)
            {
              section.Remove(bend);
            }
          }
          if (section.Count == 0) continue;

          if (HasNonOrthogonalEndSegment(section, orientations))
          {
            RemoveBends(graph, section, containsFunc, beforeRemove, afterRemove);
            orientations.Invalidate(dat.Key);
            continue;
          }
          if (IsSmallSelfLoop(section, orientations))
          {
            // The whole loop is cleared, not just the section; bends rejected by containsFunc
            // stay.
            RemoveBends(graph, section[0].Owner.Bends, containsFunc, beforeRemove, afterRemove);
            orientations.Invalidate(dat.Key);
            continue;
          }

          ExpandSection(section, orientations);
          EnsureOrthogonalEditingOfSingleEdge(graph, section, containsFunc, orientations, beforeRemove, afterRemove);
          orientations.Invalidate(dat.Key);
        }
      }
    }

    /// <summary>
    /// Extends the section of bends to remove so that the remaining path can stay orthogonal.
    /// </summary>
    private static void ExpandSection(List<IBend> section, ISegmentOrientationProvider orientations)
    {
      IEdge owner = section[0].Owner;
      int first = GraphUtils.GetBendIndex(section[0]);
      int last = GraphUtils.GetBendIndex(section.Last());

      // A single bend is widened to three where possible: a same-turn neighbour plus the nearest
      // remaining one, two nearest neighbours at either end of the bend list, or else both direct
      // neighbours.
      if (section.Count == 1)
      {
        if (owner.Bends.Count == 1) return;

        if (ExtendBySameTurn(owner, section, orientations))
        {
          ExtendByNearestNeighbor(owner, section, orientations);
          return;
        }
        if (first <= 0 || first >= owner.Bends.Count - 1)
        {
          ExtendByNearestNeighbor(owner, section, orientations);
          ExtendByNearestNeighbor(owner, section, orientations);
          return;
        }
        section.Insert(0, owner.Bends[first - 1]);
        section.Add(owner.Bends[first + 1]);
      }
      else if (orientations.GetEdgePathOrientation(owner, first) == orientations.GetEdgePathOrientation(owner, last + 1))
      {
        ExtendByNearestNeighbor(owner, section, orientations);
      }
    }

    /// <summary>
    /// Moves the first bend of the section so that the path stays orthogonal and removes the other bends of the section.
    /// </summary>
    private static void EnsureOrthogonalEditingOfSingleEdge(IGraph graph, List<IBend> section, Predicate<IModelItem> containsFunc, ISegmentOrientationProvider orientations, Action<IModelItem> beforeRemove, Action<IModelItem> afterRemove)
    {
      IBend firstBend = section[0];
      IBend lastBend = section.Last();
      IEdge owner = firstBend.Owner;
      IListEnumerable<IBend> bends = owner.Bends;
      int first = GraphUtils.GetBendIndex(firstBend);
      int last = GraphUtils.GetBendIndex(lastBend);
      // Indices outside the bend list resolve to the port locations, so before and after are
      // always defined.
      IPoint before = GetLocation(first - 1, owner);
      IPoint after = GetLocation(last + 1, owner);
      bool horizontal = orientations.GetEdgePathOrientation(owner, first) == SegmentOrientation.Horizontal;

      // The checks above run before this, so a one-bend edge is left untouched even after
      // expansion.
      if (owner.Bends.Count == 1) return;

      ICompoundEdit edit = null;
      IUndoSupport undoSupport = LookupUtils.Lookup<IUndoSupport>(graph);
      if (undoSupport != null)
      {
        edit = undoSupport.BeginEdit<IModelItem>(Localization.GetString("Move.UndoName"), Localization.GetString("Move.RedoName"), new List<IModelItem> { firstBend }, null);
      }

      // Unless the section is every bend of an edge with an even bend count, the first bend keeps
      // the axis of its incoming segment: for a horizontal one, first (0,0) and last (10,5) move
      // first to (10,0).
      if (section.Count != bends.Count || bends.Count % 2 != 0)
      {
        if (horizontal)
        {
          graph.SetBendLocation(firstBend, new PointD(lastBend.Location.X, firstBend.Location.Y));
        }
        else
        {
          graph.SetBendLocation(firstBend, new PointD(firstBend.Location.X, lastBend.Location.Y));
        }
      }
      else
      {
        // Both distances are taken before any bend is moved; a tie counts as closer to the target.
        bool closerToSource = GeometryUtils.Distance(before, firstBend.Location) < GeometryUtils.Distance(after, lastBend.Location);
        // For example, with horizontal true and closerToSource true, the corner becomes (before.X,
        // after.Y).
        PointD location = closerToSource == horizontal ? new PointD(before.X, after.Y) : new PointD(after.X, before.Y);
        graph.SetBendLocation(firstBend, location);
      }

      // The compound edit covers only the move; the removals below happen after it is committed.
      if (edit != null)
      {
        edit.Commit();
      }

      // Index 0 is skipped because the first bend is the one that was moved and stays.
      for (int i = 1; i < section.Count; i++)
      {
        IBend bend = section[i];
        if (!graph.Contains(bend) || !containsFunc.Invoke(bend)) continue;
        if (beforeRemove != null) beforeRemove.Invoke(bend);
        graph.Remove(bend);
        if (afterRemove != null) afterRemove.Invoke(bend);
      }
    }

    private static bool ExtendByNearestNeighbor(IEdge edge, List<IBend> section, ISegmentOrientationProvider orientations)
    {
      return ExtendSection(edge, section, false, orientations);
    }

    private static bool ExtendBySameTurn(IEdge edge, List<IBend> section, ISegmentOrientationProvider orientations)
    {
      return ExtendSection(edge, section, true, orientations);
    }

    /// <summary>
    /// Adds the neighboring bend before or after the section, preferring the nearer one.
    /// If <paramref name="sameTurn"/> is set, only neighbors that turn in the same direction as the first bend are considered.
    /// </summary>
    /// <returns>Whether a bend has been added.</returns>
    private static bool ExtendSection(IEdge edge, List<IBend> section, bool sameTurn, ISegmentOrientationProvider orientations)
    {
      IListEnumerable<IBend> bends = edge.Bends;
      IBend firstBend = section[0];
      IBend lastBend = section[section.Count - 1];
      int first = GraphUtils.GetBendIndex(firstBend);
      int last = GraphUtils.GetBendIndex(lastBend);
      // The turn of the first bend is only computed when sameTurn is set; otherwise it stays false
      // and is not used.
      bool turn = sameTurn && GetTurnDirection(edge, first, orientations);
      IBend previous = null;
      IBend next = null;

      if (first > 0 && (!sameTurn || GetTurnDirection(edge, first - 1, orientations) == turn))
      {
        previous = bends[first - 1];
      }
      if (last < edge.Bends.Count - 1 && (!sameTurn || GetTurnDirection(edge, last + 1, orientations) == turn))
      {
        next = bends[last + 1];
      }

      if (previous == null && next == null)
      {
        return false;
      }
      // The previous bend wins only when strictly nearer; on equal distance the next bend is
      // added. For example, distances 3 and 5 add the previous bend.
      if (previous != null && (next == null || GeometryUtils.Distance(previous.Location, firstBend.Location) < GeometryUtils.Distance(next.Location, lastBend.Location)))
      {
        section.Insert(0, previous);
      }
      else
      {
        section.Add(next);
      }
      return true;
    }

    /// <summary>
    /// Returns a flag that is equal for bends turning the same way, derived from which side the
    /// neighbouring points lie on. Example: previous (0,0), bend (10,0), next (10,5) on a
    /// horizontal segment gives true != false, so true.
    /// </summary>
    private static bool GetTurnDirection(IEdge edge, int index, ISegmentOrientationProvider orientations)
    {
      IPoint location = GetLocation(index, edge);
      IPoint previous = GetLocation(index - 1, edge);
      IPoint next = GetLocation(index + 1, edge);
      if (orientations.GetEdgePathOrientation(edge, index) == SegmentOrientation.Horizontal)
      {
        return (next.Y > location.Y) != (previous.X > location.X);
      }
      return (next.X > location.X) == (previous.Y > location.Y);
    }

    /// <summary>
    /// Splits the bends into runs of consecutive bend indices.
    /// </summary>
    private static IEnumerable<List<IBend>> GetContinuousSections(IEnumerable<IBend> bends, IGraph graph, IEdge edge, ISegmentOrientationProvider orientations)
    {
      List<List<IBend>> sections = new List<List<IBend>>();
      // OrderBy is evaluated lazily in the loop below, after Prepare has run.
      IOrderedEnumerable<IBend> ordered = bends.OrderBy(bend => GraphUtils.GetBendIndex(bend));
      orientations.Prepare(graph, edge);
      // Starting at -2 means no index can look like a successor; current being null also opens the
      // first run. Indices 1, 2, 4 give runs [1,2] and [4].
      int previousIndex = -2;
      List<IBend> current = null;
      foreach (IBend bend in ordered)
      {
        int index = GraphUtils.GetBendIndex(bend);
        if (index != previousIndex + 1 || current == null)
        {
          current = new List<IBend>();
          sections.Add(current);
        }
        current.Add(bend);
        previousIndex = index;
      }
      return sections;
    }

    private static IPoint GetLocation(int index, IEdge edge)
    {
      if (index >= 0 && index < edge.Bends.Count)
      {
        return edge.Bends[index].Location;
      }
      // A negative index maps to the source port, any index at or past the bend count maps to the
      // target port.
      return index < 0 ? GraphUtils.GetPortLocation(edge.SourcePort) : GraphUtils.GetPortLocation(edge.TargetPort);
    }

    private static bool HasNonOrthogonalEndSegment(List<IBend> section, ISegmentOrientationProvider orientations)
    {
      IEdge edge = section[0].Owner;
      // Checks the segment at the section's first index and the one after its last bend, the two
      // segments that would remain attached.
      return orientations.GetEdgePathOrientation(edge, GraphUtils.GetBendIndex(section[0])) == SegmentOrientation.NonOrthogonal
             || orientations.GetEdgePathOrientation(edge, GraphUtils.GetBendIndex(section[section.Count - 1]) + 1) == SegmentOrientation.NonOrthogonal;
    }

    private static bool IsSmallSelfLoop(List<IBend> section, ISegmentOrientationProvider orientations)
    {
      IEdge edge = section[0].Owner;
      // Only loops between ports of the same owner count; up to four bends always qualify, longer
      // loops only when the section covers all bends or all but one.
      if (edge.SourcePort.Owner == edge.TargetPort.Owner)
      {
        if (edge.Bends.Count <= 4)
        {
          return true;
        }
        return section.Count >= edge.Bends.Count - 1;
      }
      return false;
    }
  }
}
