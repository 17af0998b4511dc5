/*
 * Assigns a coordinate to each segment of a channel so that segments with overlapping intervals
 * are spread apart by a minimum distance. c first collapses each segment group into its
 * representative. It then sorts the channel with the HA4J comparer and splits the sorted segments
 * into bundles of overlapping intervals. Each bundle is sorted again and packed from the lower end
 * (forward) and from the upper end (backward); DistributeSegments then picks one result or
 * averages both, optionally snapping to the grid. Finally ExpandGroups restores the members with
 * their representative's coordinate, while Reset sizes the shared scratch arrays per bundle.
 */
using System.Collections.Generic;
namespace qAP9
{
  internal class bArg
  {
    /// <summary>
    /// Sort key for the channel and its bundles; its a(int) and a(bool) settings are changed around
    /// each sort and restored afterwards.
    /// </summary>
    private readonly HA4J comparer;
    /// <summary>
    /// Optional: when null, nothing is snapped and the minimum distance ignores grid spacing.
    /// </summary>
    private readonly zaldaNia.Layout.Router.Polyline.Grid grid;
    /// <summary>
    /// Number of segments in the bundle being placed; only the first count entries of the scratch
    /// arrays are valid.
    /// </summary>
    private int count;
    /// <summary>
    /// Coordinates packed upward from lower bounds; ComputePositions may replace this array with a
    /// better alternative.
    /// </summary>
    private double[] forwardPositions;
    private double[] backwardPositions;
    private ql7P[] segments;
    /// <summary>
    /// Lazily sorted copies of segments, built by EnsureSortedOrder and dropped by Reset.
    /// </summary>
    private ql7P[] forwardOrder;
    private ql7P[] backwardOrder;
    /// <summary>
    /// Order read by PlaceForward and PlaceBackward; it points to a sorted order only around those
    /// calls and is then set back to segments.
    /// </summary>
    private ql7P[] currentOrder;

    internal bArg(NlNJ d, zaldaNia.Layout.Router.Polyline.Grid e)
    {
      comparer = new HA4J(d);
      grid = e;
      // Pre-sizes the scratch arrays for 32 segments; larger bundles grow them.
      Reset(32);
    }

    /// <summary>
    /// Reuses the arrays when they are already big enough, so a 5-segment bundle after a 40-segment
    /// one keeps 40 slots. The sorted orders are always dropped because they belong to the previous
    /// bundle.
    /// </summary>
    private void Reset(int size)
    {
      if (forwardPositions == null || size > forwardPositions.Length || size > backwardPositions.Length)
      {
        forwardPositions = new double[size];
        backwardPositions = new double[size];
        segments = new ql7P[size];
      }

      forwardOrder = null;
      backwardOrder = null;
      currentOrder = segments;
    }

    /// <summary>
    /// Lists each distinct group found on the channel's segments once, in order of first
    /// appearance; segments without a group are ignored.
    /// </summary>
    private Lqf3 CollectGroups(sl2m channel)
    {
      oqwb seen = new oqwb();
      Lqf3 groups = new Lqf3();
      for (int index = 0; index < channel.SegmentCount(); ++index)
      {
        Ul7q group = channel.XYVW(index).LYVk();
        if (group != null && seen.Add(group))
          groups.Add(group);
      }

      return groups;
    }

    /// <summary>
    /// Replaces each group's members in the channel list with its representative, inserted at the
    /// average index of the members (integer division; members not found count as index 0). For
    /// members at indices 2 and 5, the representative goes to index 3 before the members are
    /// removed. GYVJ then receives the group, which ExpandGroups later reads back through UYVX and
    /// rYVK.
    /// </summary>
    private void CollapseGroups(sl2m channel, Lqf3 groups)
    {
      lqaY list = channel.lYVo();
      for (int index = 0; index < groups.get_Count(); ++index)
      {
        Ul7q group = (Ul7q) groups.get_Item(index);
        int position = 0;
        IList<object> members = group.JYhS();
        IIterator iterator = mqf8.c<object>(members);
        while (iterator.HasNext())
          position += System.Math.Max(0, list.c(iterator.Next()));

        position /= members.Count;
        ql7P representative = group.DYhQ();
        list.b(position, (object) representative);
        iterator = mqf8.c<object>(members);
        while (iterator.HasNext())
          list.b(iterator.Next());
        channel.GYVJ(group);
      }
    }

    /// <summary>
    /// Undoes CollapseGroups after placement: the representative's slot is replaced by its members
    /// in stored order. Each member without XjIk gets the representative's assigned coordinate, and
    /// groups whose representative is not in the list are skipped.
    /// </summary>
    private void ExpandGroups(sl2m channel)
    {
      lqaY list = channel.lYVo();
      int groupCount = channel.UYVX();
      for (int index = 0; index < groupCount; ++index)
      {
        Ul7q group = channel.rYVK(index);
        ql7P representative = group.DYhQ();
        int position = list.c((object) representative);
        if (position > -1)
        {
          list.a(position);
          IIterator iterator = mqf8.c<object>(group.JYhS());
          while (iterator.HasNext())
          {
            ql7P segment = (ql7P) iterator.Next();
            if (!segment.XjIk)
              channel.kYVL(segment, channel.dYVt(representative));
            list.b(position++, (object) segment);
          }
        }
      }
    }

    /// <summary>
    /// Steps must run in this order: placement works on the collapsed list, and expansion needs the
    /// representatives' coordinates.
    /// </summary>
    internal virtual void c(sl2m channel)
    {
      Lqf3 groups = this.CollectGroups(channel);
      this.CollapseGroups(channel, groups);
      this.comparer.a(channel);
      // The comparer's boolean switch is false for the channel-wide sort and true for the
      // per-bundle sorts below.
      this.comparer.a(false);
      channel.lYVo().a((IComparer<object>) this.comparer);
      qqOh bundles = new qqOh();
      qqOh bundle = new qqOh();
      // Running extent of the current bundle; null until the first segment is seen.
      vliw range = null;
      for (int index = 0; index < channel.SegmentCount(); ++index)
      {
        ql7P segment = channel.XYVW(index);
        vliw interval = segment.dYVT();
        if (range != null)
        {
          // A segment joins the bundle when its interval overlaps the running range within 1E-06.
          // The range then spans from the larger of both lower bounds to the larger of both upper
          // bounds; otherwise the bundle is closed and a new one starts.
          if (range.vjxN(interval, 1E-06))
            range = new vliw(System.Math.Max(interval.fYlu(), range.fYlu()), System.Math.Max(interval.BYlO(), range.BYlO()));
          else
          {
            bundles.Add(bundle);
            bundle = new qqOh();
            range = interval;
          }
        }
        else
          range = interval;
        bundle.Add(segment);
      }

      bundles.Add(bundle);
      this.comparer.a(true);
      WVYw cursor = bundles.Cursor();
      while (cursor.vj5N())
      {
        qqOh current = (qqOh) cursor.sj55;
        Eqfc.a((IList<object>) current, (IComparer<object>) this.comparer);
        this.DistributeSegments(channel, current);
        cursor.fj57();
      }

      this.ExpandGroups(channel);
    }

    /// <summary>
    /// Places one bundle: a single segment goes through PlaceSingleSegment, and larger bundles are
    /// packed in both directions with one result, or their mean, written to the channel.
    /// </summary>
    private void DistributeSegments(sl2m channel, qqOh bundle)
    {
      if (bundle.Count == 1)
      {
        this.PlaceSingleSegment(channel, bundle);
        return;
      }

      this.count = bundle.Count;
      this.Reset(bundle.Count);
      double min = double.MaxValue;
      double max = double.MinValue;
      int index = 0;
      IIterator iterator = bundle.b();
      while (iterator.HasNext())
      {
        ql7P segment = (ql7P) iterator.Next();
        min = System.Math.Min(min, segment.dYVT().fYlu());
        max = System.Math.Max(max, segment.dYVT().BYlO());
        this.segments[index] = segment;
        index++;
      }

      vliw range = new vliw(min, max);
      int[] forwardResult = this.ComputePositions(this.forwardPositions, range, true);
      int[] backwardResult = this.ComputePositions(this.backwardPositions, range, false);
      double[] positions;
      // Results are {placement, orderKind}, with placement 2 meaning full distance, 1 reduced
      // distance and 0 no fit. Both fitting at full distance in the same order gives the mean.
      // Otherwise backward wins if it fitted at full distance, or at reduced distance while
      // forward failed. Otherwise forward wins if it fitted at all. When neither fitted, fewer
      // violations wins, with ties going to forward.
      if (forwardResult[0] == 2 && backwardResult[0] == 2 && forwardResult[1] == backwardResult[1])
        positions = null;
      else if (backwardResult[0] == 2)
        positions = this.backwardPositions;
      else if (forwardResult[0] != 2 && backwardResult[0] == 1)
        positions = this.backwardPositions;
      else if (forwardResult[0] == 2 || forwardResult[0] == 1)
        positions = this.forwardPositions;
      else
      {
        int forwardViolations = this.CountViolations(this.forwardPositions, true);
        positions = this.CountViolations(this.backwardPositions, false) >= forwardViolations ? this.forwardPositions : this.backwardPositions;
      }

      // Entry i of positions belongs to entry i of the order it was packed in: 1 is
      // forward-sorted, 2 backward-sorted, 0 the bundle's own order. When averaging, both results
      // share the same order.
      int[] result = positions == this.forwardPositions ? forwardResult : backwardResult;
      ql7P[] order;
      if (result[1] == 1)
        order = this.forwardOrder;
      else if (result[1] == 2)
        order = this.backwardOrder;
      else
        order = this.segments;

      for (int position = 0; position < this.count; ++position)
      {
        ql7P segment = order[position];
        // Segments with XjIk set keep their stored NjDB coordinate whatever was computed.
        if (segment.XjIk)
        {
          channel.kYVL(segment, segment.NjDB);
          continue;
        }

        // Averaging example: forward 10 and backward 14 give 12.
        double coordinate = positions == null ? (this.forwardPositions[position] + this.backwardPositions[position]) * 0.5 : positions[position];
        if (this.grid != null)
        {
          // Snapping applies only when the grid returns a cell index of 0 or more; a negative
          // index keeps the unsnapped coordinate.
          int cell = this.grid.a(segment.dYVT(), segment.CYV2, 2);
          if (cell >= 0)
            coordinate = this.grid.a(coordinate, segment.dYVT(), segment.CYV2, cell);
        }

        channel.kYVL(segment, coordinate);
      }
    }

    /// <summary>
    /// A lone segment needs no spacing: it keeps NjDB if XjIk is set, otherwise it takes its
    /// interval's NYl1 value, snapped as in DistributeSegments.
    /// </summary>
    private void PlaceSingleSegment(sl2m channel, qqOh bundle)
    {
      ql7P segment = (ql7P) bundle.HqOL;
      if (segment.XjIk)
      {
        channel.kYVL(segment, segment.NjDB);
      }
      else
      {
        vliw interval = segment.dYVT();
        double coordinate = interval.NYl1;
        if (this.grid != null)
        {
          int cell = this.grid.a(interval, segment.CYV2, 2);
          if (cell >= 0)
            coordinate = this.grid.a(coordinate, interval, segment.CYV2, cell);
        }

        channel.kYVL(segment, coordinate);
      }
    }

    /// <summary>
    /// Scaled placement is tried only when range.lj5o is at least count - 1 (4 segments need at
    /// least 3), first in the bundle's own order, then in sorted order. If nothing fits, the sorted
    /// order is packed non-strictly with clamping. If that leaves violations, the bundle's own
    /// order is packed too and kept if it has fewer, with orderKind 0.
    /// </summary>
    private int[] ComputePositions(double[] positions, vliw range, bool forward)
    {
      int placement = 0;
      int orderKind = 0;
      if (range.lj5o >= (double) (this.count - 1) * 1.0)
      {
        placement = this.TryPlaceScaled(positions, forward);
        if (placement == 0)
        {
          this.EnsureSortedOrder(forward);
          this.currentOrder = forward ? this.forwardOrder : this.backwardOrder;
          placement = this.TryPlaceScaled(positions, forward);
          this.currentOrder = this.segments;
          if (placement != 0)
            orderKind = forward ? 1 : 2;
        }
      }
      if (placement == 0)
      {
        this.EnsureSortedOrder(forward);
        this.currentOrder = forward ? this.forwardOrder : this.backwardOrder;
        if (forward)
        {
          this.PlaceForward(positions, 1.0, false);
          this.currentOrder = this.segments;
          int violations = this.CountViolations(this.forwardPositions, true);
          orderKind = 1;
          if (violations > 0)
          {
            // currentOrder is already back at segments here, so the alternative uses the bundle's
            // own order.
            double[] alternative = new double[this.count];
            this.PlaceForward(alternative, 1.0, false);
            if (this.CountViolations(alternative, true) < violations)
            {
              this.forwardPositions = alternative;
              orderKind = 0;
            }
          }
        }
        else
        {
          this.PlaceBackward(positions, 1.0, false);
          this.currentOrder = this.segments;
          int violations = this.CountViolations(this.backwardPositions, false);
          orderKind = 2;
          if (violations > 0)
          {
            double[] alternative = new double[this.count];
            this.PlaceBackward(alternative, 1.0, false);
            if (this.CountViolations(alternative, false) < violations)
            {
              this.backwardPositions = alternative;
              orderKind = 0;
            }
          }
        }
      }
      return new int[2]{ placement, orderKind };
    }

    /// <summary>
    /// Builds a direction's sorted copy once per bundle, sorting with comparer setting 1 or 2 and
    /// the switch false. The settings are then restored to true and 0 so later sorts are
    /// unaffected.
    /// </summary>
    private void EnsureSortedOrder(bool forward)
    {
      if (forward)
      {
        if (this.forwardOrder == null)
        {
          this.forwardOrder = new ql7P[this.count];
          System.Array.Copy((System.Array) this.segments, 0, (System.Array) this.forwardOrder, 0, this.count);
          this.comparer.a(1);
          this.comparer.a(false);
          Mqfm.a((System.Array) this.forwardOrder, (IComparer<object>) this.comparer);
          this.comparer.a(true);
          this.comparer.a(0);
        }
      }
      else if (this.backwardOrder == null)
      {
        this.backwardOrder = new ql7P[this.count];
        System.Array.Copy((System.Array) this.segments, 0, (System.Array) this.backwardOrder, 0, this.count);
        this.comparer.a(2);
        this.comparer.a(false);
        Mqfm.a((System.Array) this.backwardOrder, (IComparer<object>) this.comparer);
        this.comparer.a(true);
        this.comparer.a(0);
      }
    }

    /// <summary>
    /// Retries strict packing with the minimum distance shrunk by 0.8 each time, until it fits or a
    /// distance floors below 1. For a distance of 5 the tries use 5, 4, 3, 2, 2, 1, 1, 1 and then
    /// 0, which returns code 3 and is reported as 0.
    /// </summary>
    private int TryPlaceScaled(double[] positions, bool forward)
    {
      double factor = 1.0;
      int result;
      do
      {
        result = forward ? this.PlaceForward(positions, factor, true) : this.PlaceBackward(positions, factor, true);
        factor *= 0.8;
      }
      while (result == 0);
      return result == 3 ? 0 : result;
    }

    /// <summary>
    /// Packs upward from the first segment's lower bound: each position is the previous plus the
    /// floored, scaled minimum distance, raised to the segment's own lower bound. Strict mode
    /// returns 3 for a distance under 1 and 0 when a segment's upper bound is exceeded; otherwise
    /// the position is clamped. Returns 2 at full factor and 1 when scaled. For example, lower
    /// bounds 0 and 2 with distance 5 give 0 and 5.
    /// </summary>
    private int PlaceForward(double[] positions, double factor, bool strict)
    {
      positions[0] = this.currentOrder[0].dYVT().fYlu();
      for (int index = 1; index < this.count; ++index)
      {
        ql7P segment = this.currentOrder[index];
        double distance = System.Math.Floor(this.GetMinimumDistance(segment, this.currentOrder[index - 1]) * factor);
        if (strict && distance < 1.0)
          return 3;
        double position = System.Math.Max(positions[index - 1] + distance, segment.dYVT().fYlu());
        if (position > segment.dYVT().BYlO())
        {
          if (strict)
            return 0;
          position = segment.dYVT().BYlO();
        }
        positions[index] = position;
      }
      return factor == 1.0 ? 2 : 1;
    }

    /// <summary>
    /// Mirror of PlaceForward: starts at the last segment's upper bound, subtracts the distance and
    /// checks against lower bounds.
    /// </summary>
    private int PlaceBackward(double[] positions, double factor, bool strict)
    {
      int last = this.count - 1;
      positions[last] = this.currentOrder[last].dYVT().BYlO();
      for (int index = last - 1; index >= 0; --index)
      {
        ql7P segment = this.currentOrder[index];
        double distance = System.Math.Floor(this.GetMinimumDistance(segment, this.currentOrder[index + 1]) * factor);
        if (strict && distance < 1.0)
          return 3;
        double position = System.Math.Min(positions[index + 1] - distance, segment.dYVT().BYlO());
        if (position < segment.dYVT().fYlu())
        {
          if (strict)
            return 0;
          position = segment.dYVT().fYlu();
        }
        positions[index] = position;
      }
      return factor == 1.0 ? 2 : 1;
    }

    /// <summary>
    /// The gap between neighbours is the largest of the grid's Vlin value (0 without a grid) and
    /// both segments' kYRl values.
    /// </summary>
    private double GetMinimumDistance(ql7P first, ql7P second)
    {
      return System.Math.Max(this.grid != null ? this.grid.Vlin() : 0.0, System.Math.Max(first.kYRl(), second.kYRl()));
    }

    /// <summary>
    /// Walks in packing direction, counting each position that steps back past the last accepted
    /// one or lies within 1 of it. Stepping-back positions are not accepted, so later ones are
    /// still compared with the earlier value. Forward example: 0, 3, 2, 3.5 counts 2.
    /// </summary>
    private int CountViolations(double[] positions, bool forward)
    {
      int violations = 0;
      double previous = forward ? positions[0] : positions[this.count - 1];
      int index = forward ? 1 : this.count - 2;
      while (forward ? index < this.count : index >= 0)
      {
        double position = positions[index];
        if (forward ? position < previous : position > previous)
        {
          ++violations;
        }
        else
        {
          if (System.Math.Abs(position - previous) < 1.0)
            ++violations;
          previous = position;
        }
        if (forward)
          ++index;
        else
          --index;
      }
      return violations;
    }
  }
}
