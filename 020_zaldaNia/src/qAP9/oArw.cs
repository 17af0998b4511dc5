/*
 * Distributes edge paths over a hierarchy of wlMu cells during calls made through the uAKT base.
 * ijNa gathers pending parts for each edge not in the excluded set: the whole path, or single
 * segments passing bALm.a. ijNw hands these to the cell it is given. tjNZ moves a cell's parts
 * into its child cells, cutting them where segments cross between children. YjND turns each part
 * at a cell into a ulb3 item with entry and exit sides and adds it to the cell's MAXY.
 */
namespace qAP9
{
  internal class oArw : uAKT
  {
    /// <summary>
    /// Maps each cell to the PathPart objects currently assigned to it; a cell's entry is removed
    /// once tjNZ has passed its parts down.
    /// </summary>
    private Bqwq partsByCell;
    /// <summary>
    /// Parts collected by ijNa that wait for ijNw; null once delivered or when dropped.
    /// </summary>
    private System.Collections.Generic.IList<object> pendingParts;

    /// <summary>
    /// Resets base state and drops both per-run collections; ijNa must run again before other calls
    /// use partsByCell.
    /// </summary>
    public override void ajeM()
    {
      base.ajeM();
      this.partsByCell = (Bqwq) null;
      this.pendingParts = (System.Collections.Generic.IList<object>) null;
    }

    /// <summary>
    /// For a part whose segments 0 and 1 end inside child A and 2 to 4 inside child B, A gets
    /// segments 0..2 and B gets 2..4, so the crossing segment belongs to both pieces. A segment
    /// whose end has no containing child stops the split, and the rest of that part is not passed
    /// on.
    /// </summary>
    public override void tjNZ(wlMu b, System.Collections.Generic.IList<object> c)
    {
      System.Collections.Generic.IList<object> parts = (System.Collections.Generic.IList<object>) this.partsByCell.get_Item((object) b);
      if (parts != null)
      {
        IIterator iterator = mqf8.c<object>(parts);
        while (iterator.HasNext())
        {
          PathPart part = (PathPart) iterator.Next();
          zaldaNia.Algorithms.Edge edge = part.Edge;
          wlMu cell = (wlMu) null;
          int start = 0;
          for (int index = 0; index < part.Segments.Length; ++index)
          {
            AA4F segment = part.Segments[index];
            if (cell != null)
            {
              // Segments ending inside the current cell extend the piece without copying yet.
              if (cell.hj80().SjbO(segment.djx6))
                continue;
              this.AddPart(cell, this.CreatePart(edge, part, start, index - start + 1));
            }
            cell = this.FindNextCell(c, segment, cell, part.FirstIndex + index, edge);
            start = index;
            if (cell == null)
              break;
          }
          if (cell != null)
            this.AddPart(cell, this.CreatePart(edge, part, start, part.Segments.Length - start));
        }
        this.partsByCell.r5((object) b);
      }
    }

    /// <summary>
    /// Copies length segments from start and keeps the first one's index within the whole edge
    /// path, so FirstIndex stays absolute across repeated splits.
    /// </summary>
    private PathPart CreatePart(zaldaNia.Algorithms.Edge edge, PathPart part, int start, int length)
    {
      AA4F[] segments = new AA4F[length];
      System.Array.Copy((System.Array) part.Segments, start, (System.Array) segments, 0, length);
      return new PathPart(edge, segments, part.FirstIndex + start);
    }

    /// <summary>
    /// Among cells the segment intersects, skips those whose border holds the segment's start or
    /// end. Returns the last cell containing the end, or null if none does. Every other crossed
    /// cell except current gets a single-segment part.
    /// </summary>
    private wlMu FindNextCell(System.Collections.Generic.IList<object> cells, AA4F segment, wlMu current, int index, zaldaNia.Algorithms.Edge edge)
    {
      wlMu next = (wlMu) null;
      IIterator iterator = mqf8.c<object>(GetIntersectingCells(cells, segment));
      while (iterator.HasNext())
      {
        wlMu cell = (wlMu) iterator.Next();
        if (TouchesBorder(cell, segment, true) || TouchesBorder(cell, segment, false))
          continue;
        if (cell.hj80().SjbO(segment.djx6))
        {
          next = cell;
          continue;
        }
        if ((object) cell == (object) current)
          continue;
        this.AddPart(cell, new PathPart(edge, new AA4F[1]
        {
          segment
        }, index));
      }
      return next;
    }

    /// <summary>
    /// Creates the list for a cell on first use.
    /// </summary>
    private void AddPart(wlMu cell, PathPart part)
    {
      System.Collections.Generic.IList<object> parts = (System.Collections.Generic.IList<object>) this.partsByCell.get_Item((object) cell);
      if (parts == null)
      {
        parts = (System.Collections.Generic.IList<object>) new Lqf3();
        this.partsByCell.set_Item((object) cell, parts);
      }
      parts.Add((object) part);
    }

    private static System.Collections.Generic.IList<object> GetIntersectingCells(System.Collections.Generic.IList<object> cells, AA4F segment)
    {
      Lqf3 result = new Lqf3();
      IIterator iterator = mqf8.c<object>(cells);
      while (iterator.HasNext())
      {
        wlMu cell = (wlMu) iterator.Next();
        if (segment.vjxN(cell.hj80()))
          result.Add((object) cell);
      }
      return (System.Collections.Generic.IList<object>) result;
    }

    /// <summary>
    /// When KjxF holds, the endpoint's X is compared within 1E-06 with the cell's Ajs6 or rjse,
    /// chosen by atStart and whether X falls from start to end. When njx9 holds, Y is compared with
    /// ojsB or sjsb the same way; any other segment returns false.
    /// </summary>
    private static bool TouchesBorder(wlMu cell, AA4F segment, bool atStart)
    {
      fhpl start = segment.mjxT;
      fhpl end = segment.djx6;
      fhpl point = atStart ? start : end;
      if (segment.KjxF())
      {
        if ((start.X > end.X && atStart) || (start.X < end.X && !atStart))
          return System.Math.Abs(point.X - cell.Ajs6()) < 1E-06;
        return System.Math.Abs(point.X - cell.rjse()) < 1E-06;
      }
      if (segment.njx9())
      {
        if ((start.Y > end.Y && atStart) || (start.Y < end.Y && !atStart))
          return System.Math.Abs(point.Y - cell.ojsB()) < 1E-06;
        return System.Math.Abs(point.Y - cell.sjsb()) < 1E-06;
      }
      return false;
    }

    /// <summary>
    /// Entry is read from the first segment's start and exit from the last segment's end; either
    /// may hold a null side and interval when the point is off the cell's border.
    /// </summary>
    public override void YjND(wlMu b)
    {
      System.Collections.Generic.IList<object> parts = (System.Collections.Generic.IList<object>) this.partsByCell.get_Item((object) b);
      if (parts != null && parts.Count > 0)
      {
        MAXY maxy = b.sYlc();
        IIterator iterator = mqf8.c<object>(parts);
        while (iterator.HasNext())
        {
          PathPart part = (PathPart) iterator.Next();
          vAxE bounds = b.hj80();
          AA4F first = part.Segments[0];
          AA4F last = part.Segments[part.Segments.Length - 1];
          Attachment entry = this.GetAttachment(bounds, first, true);
          Attachment exit = this.GetAttachment(bounds, last, false);
          ulb3 item = new ulb3(part.Edge, b, entry.Interval, exit.Interval, entry.Side, exit.Side, part.FirstIndex);
          maxy.a(item, (object) part.Edge, part.Edge.Graph);
        }
      }
    }

    /// <summary>
    /// Calls c on each MAXY.LAXM listed by e() of the cell's MAXY, unless e() is null.
    /// </summary>
    public override void sjN8(wlMu b)
    {
      if (b.sYlc().e() == null)
        return;
      for (int index = 0; index < b.sYlc().e().a(); ++index)
        ((MAXY.LAXM) b.sYlc().e().b(index)).c();
    }

    /// <summary>
    /// When bALm.b holds, a point within 1E-06 of minX gives Right for a start and Left for an end,
    /// mirrored at maxX, with a QlMh from y to y. Otherwise Y is checked against minY and maxY
    /// using X. Points on no border yield null side and interval.
    /// </summary>
    private Attachment GetAttachment(vAxE bounds, AA4F segment, bool atStart)
    {
      double minX = bounds.X;
      double maxX = minX + bounds.Width;
      double minY = bounds.Y;
      double maxY = minY + bounds.Height;
      fhpl point = atStart ? segment.mjxT : segment.djx6;
      double x = point.X;
      double y = point.Y;
      if (bALm.b(segment))
      {
        if (x < minX + 1E-06)
          return new Attachment(atStart ? hqSe.Right : hqSe.Left, new QlMh(y, y, minX, true));
        if (x > maxX - 1E-06)
          return new Attachment(atStart ? hqSe.Left : hqSe.Right, new QlMh(y, y, maxX, true));
      }
      else
      {
        if (y < minY + 1E-06)
          return new Attachment(atStart ? hqSe.nqSg : hqSe.cqSx, new QlMh(x, x, minY, false));
        if (y > maxY - 1E-06)
          return new Attachment(atStart ? hqSe.cqSx : hqSe.nqSg, new QlMh(x, x, maxY, false));
      }
      return new Attachment((hqSe) null, (QlMh) null);
    }

    /// <summary>
    /// Delivers the pending parts once; later calls find pendingParts null and do nothing.
    /// </summary>
    public override void ijNw(wlMu b)
    {
      if (this.pendingParts == null)
        return;
      this.partsByCell.set_Item((object) b, this.pendingParts);
      this.pendingParts = (System.Collections.Generic.IList<object>) null;
    }

    /// <summary>
    /// Builds fresh state for a run. The segment index counts every segment of the edge, including
    /// skipped ones, so FirstIndex matches the position in the full path.
    /// </summary>
    public override void ijNa(QlNU b, Plic c)
    {
      base.ijNa(b, c);
      LqyC graph = b.XjKM;
      this.partsByCell = new Bqwq();
      eAsJ excluded = b.Hjkq();
      this.pendingParts = (System.Collections.Generic.IList<object>) new Lqf3();
      fqJR edges = graph.Cjbp();
      while (edges.vj5N())
      {
        zaldaNia.Algorithms.Edge edge = edges.SjnK;
        if (!excluded.fjbI(edge))
        {
          ohmq segments = graph.hja6(edge).ShpT();
          if (bALm.c(edge, graph))
          {
            AA4F[] path = bALm.b(edge, graph);
            this.pendingParts.Add((object) new PathPart(edge, path, 0));
          }
          else
          {
            int index = 0;
            while (segments.vj5N())
            {
              AA4F segment = (AA4F) segments.xYv3;
              if (bALm.a(segment))
              {
                AA4F[] single = new AA4F[1]
                {
                  segment
                };
                this.pendingParts.Add((object) new PathPart(edge, single, index));
              }
              ++index;
              segments.fj57();
            }
          }
        }
        edges.fj57();
      }
      // When mqf8.b returns true for the list, it is dropped, so ijNw stores nothing.
      if (!mqf8.b<object>((System.Collections.Generic.ICollection<object>) this.pendingParts))
        return;
      this.pendingParts = (System.Collections.Generic.IList<object>) null;
    }

    public oArw()
    {
    }

    /// <summary>
    /// A run of consecutive segments of one edge; FirstIndex is the position of Segments[0] in the
    /// edge's path.
    /// </summary>
    private class PathPart
    {
      internal readonly zaldaNia.Algorithms.Edge Edge;
      internal readonly int FirstIndex;
      internal readonly AA4F[] Segments;

      internal PathPart(zaldaNia.Algorithms.Edge b, AA4F[] c, int d)
      {
        this.Edge = b;
        this.Segments = c;
        this.FirstIndex = d;
      }
    }

    private class Attachment
    {
      internal readonly QlMh Interval;
      internal readonly hqSe Side;

      internal Attachment(hqSe b, QlMh c)
      {
        this.Side = b;
        this.Interval = c;
      }
    }
  }
}
