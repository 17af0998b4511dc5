/*
 * Binds the grid layout to a layout graph. Rows and columns come from grid.mVxt, cells are
 * hVJs.FVKF objects over the graph, and lines are hVJs.UVKA objects over mVxt's boundary entries.
 * b() chooses between a lines-only solve and a full solve with cells, after placing unplaced nodes
 * into enclosing cells. a(lqaY) ties each line to the outermost nodes beside it.
 */
using DldW;
using System;

namespace qAP9
{
  internal class sVKb : OVKq
  {
    private readonly nVxT.rVgS layoutGraph;
    private readonly nVxT gridData;
    internal sVKb(nVxT.rVgS graph, nVxT grid) : base(grid.mVxt.eVJz, grid.mVxt.nVKH)
    {
      layoutGraph = graph;
      gridData = grid;
    }
    public override OVKq.bVKB ajW5(int row, int column)
    {
      return new hVJs.FVKF(row, column, layoutGraph.hjWp(), layoutGraph.YjW9(), layoutGraph.SjWU());
    }
    public override OVKq.qVKm YjWo(int index)
    {
      return new hVJs.UVKA(index, gridData.mVxt.b(index));
    }
    public override OVKq.qVKm KjWW(int index)
    {
      return new hVJs.UVKA(index, gridData.mVxt.a(index));
    }
    /// <summary>
    /// If any node has FlgU.hVxR false, only lines are solved and arranged, and no node is
    /// assigned. Otherwise unplaced nodes are assigned first, and the full solve runs only when the
    /// leftover list reports d(). A graph with no nodes goes straight to the full solve.
    /// </summary>
    public virtual void b()
    {
      glxw[] nodes = layoutGraph.SjWU();
      for (int i = 0; i < nodes.Length; ++i)
      {
        if (nodes[i].FlgU.hVxR)
        {
          continue;
        }
        a(false);
        sj2T();
        return;
      }
      if (AssignToCells().d())
      {
        a(true);
        sj2T();
      }
    }

    /// <summary>
    /// Nodes with LlgY, nodes already holding both indices, and nodes out of scope are skipped.
    /// Nodes that fit no cell are returned.
    /// </summary>
    private lqaY AssignToCells()
    {
      lqaY unassigned = new lqaY();
      glxw[] nodes = layoutGraph.SjWU();
      for (int i = 0; i < nodes.Length; ++i)
      {
        glxw node = nodes[i];
        if (node.LlgY)
        {
          continue;
        }
        if (node.FlgU.BVxl != -1 && node.FlgU.OVxh != -1)
        {
          continue;
        }
        if (!IsInScope(node.ylxZ))
        {
          continue;
        }
        if (TryAssignToCell(node))
        {
          continue;
        }
        unassigned.a((object)node);
      }
      return unassigned;
    }
    private bool IsInScope(rAp6 item)
    {
      return layoutGraph.YjW9() == null || (object)layoutGraph.YjW9().MYUt(item) == (object)layoutGraph.YjW9().kYUL;
    }
    internal virtual void a(lqaY nodes)
    {
      int rowCount = g();
      int columnCount = BjeZ();
      nVxT.QVgD[] topmost = new nVxT.QVgD[columnCount + 1];
      nVxT.QVgD[] bottommost = new nVxT.QVgD[columnCount + 1];
      nVxT.QVgD[] rightmost = new nVxT.QVgD[rowCount + 1];
      nVxT.QVgD[] leftmost = new nVxT.QVgD[rowCount + 1];
      for (int i = 0; i < nodes.a(); i++)
      {
        nVxT.QVgD holder = (nVxT.QVgD)nodes.b(i);
        glxw node = holder.HVgf;
        if (node.LlgY || node.FlgU.hVxR)
        {
          continue;
        }
        int row = node.FlgU.BVxl;
        int column = node.FlgU.OVxh;
        if (row < 0 || column < 0)
        {
          continue;
        }
        glxw below = bottommost[column + 1] != null ? bottommost[column + 1].HVgf : null;
        if (below == null || below.flgH + below.flgq * 0.5 < node.flgH + node.flgq * 0.5)
        {
          bottommost[column + 1] = holder;
        }
        glxw above = topmost[column] != null ? topmost[column].HVgf : null;
        if (above == null || above.flgH - above.flgq * 0.5 > node.flgH - node.flgq * 0.5)
        {
          topmost[column] = holder;
        }
        glxw right = rightmost[row + 1] != null ? rightmost[row + 1].HVgf : null;
        if (right == null || right.SlgA + right.mlgl * 0.5 < node.SlgA + node.mlgl * 0.5)
        {
          rightmost[row + 1] = holder;
        }
        glxw left = leftmost[row] != null ? leftmost[row].HVgf : null;
        if (left == null || left.SlgA - left.mlgl * 0.5 > node.SlgA - node.mlgl * 0.5)
        {
          leftmost[row] = holder;
        }
      }
      if (!IsOrdered(topmost, true))
      {
        return;
      }
      if (!IsOrdered(bottommost, true))
      {
        return;
      }
      if (!IsOrdered(leftmost, false))
      {
        return;
      }
      if (!IsOrdered(rightmost, false))
      {
        return;
      }
      oqwb added = new oqwb();
      for (int row = 0; row < rowCount + 1; row++)
      {
        OVKq.qVKm gate = wVKj[row];
        gate.SVK9 = rightmost[row];
        gate.zVKU = leftmost[row];
        AddHolder(rightmost[row], added);
        AddHolder(leftmost[row], added);
      }
      for (int column = 0; column < columnCount + 1; column++)
      {
        OVKq.qVKm port = pVKY[column];
        port.SVK9 = bottommost[column];
        port.zVKU = topmost[column];
        AddHolder(bottommost[column], added);
        AddHolder(topmost[column], added);
      }
    }
    /// <summary>
    /// Both ranges are inclusive and are checked lowest index first, so a node on a boundary lands
    /// in the lower cell. With rank boundaries 0, 10 and 20, SlgA 10 goes to rank 0.
    /// </summary>
    private bool TryAssignToCell(glxw node)
    {
      hVJs xt1 = gridData.mVxt;
      for (int rank = 0; rank < xt1.SVJ4; ++rank)
      {
        glxw lower = xt1.b(rank);
        glxw upper = xt1.b(rank + 1);
        if (lower.SlgA <= node.SlgA && node.SlgA <= upper.SlgA)
        {
          for (int file = 0; file < xt1.tVJS; ++file)
          {
            glxw lower2 = xt1.a(file);
            glxw upper2 = xt1.a(file + 1);
            if (lower2.flgH <= node.flgH && node.flgH <= upper2.flgH)
            {
              ((hVJs.FVKF)a(rank, file)).a(node);
              node.FlgU.BVxl = rank;
              node.FlgU.OVxh = file;
              return true;
            }
          }
        }
      }
      return false;
    }
    /// <summary>
    /// oqwb keeps a node that is shared by two lines from being wrapped into YVKO twice.
    /// </summary>
    private void AddHolder(nVxT.QVgD node, oqwb added)
    {
      if (node != null)
      {
        if (!added.Contains(node))
        {
          added.Add(node);
          YVKO.a(new OVKq.hVKk(this, node));
        }
      }
    }
    /// <summary>
    /// Fails if an entry's low edge lies before the previous non-null entry's high edge. For
    /// example, centre 10 size 4 (high edge 12) followed by centre 13 size 4 (low edge 11) fails.
    /// Nulls are skipped.
    /// </summary>
    private bool IsOrdered(nVxT.QVgD[] ordering, bool vertical)
    {
      nVxT.QVgD previous = null;
      for (int index = 0; index < ordering.Length; index++)
      {
        nVxT.QVgD current = ordering[index];
        if (previous != null && current != null)
        {
          if (vertical)
          {
            if (current.HVgf.flgH - current.HVgf.flgq / 2 < previous.HVgf.flgH + previous.HVgf.flgq / 2)
            {
              return false;
            }
          }
          else
          {
            if (current.HVgf.SlgA - current.HVgf.mlgl / 2 < previous.HVgf.SlgA + previous.HVgf.mlgl / 2)
            {
              return false;
            }
          }
        }
        if (current != null)
        {
          previous = current;
        }
      }
      return true;
    }
  }
}
