/*
 * A row that keeps a parent link and an ordered list of child rows, and lays itself out stacked
 * under its earlier siblings. MxpU, BxpN and hxpI keep the child list and each child's parent
 * field in step, casting children to Exp7, so any other uxTH throws InvalidCastException. Clone
 * copies children one by one into a fresh list. Lookup goes to the owning table when it is a JxJW,
 * otherwise to i05f, which supplies hit testing, bounds, the style and the row itself.
 */
using System;
using System.Collections.Generic;

namespace zxGs
{
  /// <summary>
  /// A table row that can hold nested child rows.
  /// </summary>
  [System.ComponentModel.TypeConverter(typeof(L3rA))]
  internal class Exp7 : zxHk, uxTH, MxHz, zxZu, GxZi, VxaX, Mxyi, JxJW.Ox17
  {

    /// <summary>
    /// Null means no parent row; h0oi then resizes the row to SizeD.Empty.
    /// </summary>
    private uxTH parentRow;

    private IList<uxTH> childRows = new List<uxTH>();

    public uxTH iSlH()
    {
      return parentRow;
    }

    internal void a(uxTH parent)
    {
      this.parentRow = parent;
    }

    public IEnumerable<uxTH> zSlJ()
    {
      return childRows;
    }

    /// <summary>
    /// The list accepts duplicates; adding the same row twice lists it twice.
    /// </summary>
    internal void MxpU(uxTH c)
    {
      ((Exp7)c).a(this);
      childRows.Add(c);
    }

    /// <summary>
    /// The parent is cleared even when the row was not in the list.
    /// </summary>
    internal void BxpN(uxTH c)
    {
      ((Exp7)c).a(null);
      childRows.Remove(c);
    }

    /// <summary>
    /// The index must be between 0 and the child count, as List.Insert requires.
    /// </summary>
    internal void hxpI(uxTH c, int d)
    {
      ((Exp7)c).a(this);
      childRows.Insert(d, c);
    }

    /// <summary>
    /// Returns the text of the first label of the row, if present, or its layout.
    /// </summary>
    /// <returns>The string representing this row.</returns>
    public override string ToString()
    {
      if (Labels.Count > 0)
      {
        return Labels[0].Text;
      }

      // Example: a row at (10, 20) sized 200 by 30 with no labels prints "IRow [10, 20, 200, 30]".
      var childLayout = mxor.cxoI(Layout);
      return "IRow [" + childLayout.X + ", " + childLayout.Y + ", " + childLayout.Width + ", " + childLayout.Height + "]";
    }

    /// <summary>
    /// Creates a deep copy.
    /// </summary>
    /// <returns>The deep copy.</returns>
    public override object Clone()
    {
      var copy = (Exp7)base.Clone();
      ((zxHk)copy).a(JSlI());
      copy.b(VSli());

      // A fresh list, so the copy never adds to a list reached from the original; MxpU then sets
      // each copied child's parent to the copy.
      copy.childRows = new List<uxTH>();
      foreach (uxTH childRow in zSlJ())
      {
        copy.MxpU((uxTH)a((MxHz)childRow));
      }

      return copy;
    }

    /// <summary>
    /// Places and sizes this row below its preceding siblings within the parent.
    /// </summary>
    protected override void h0oi()
    {
      // Defaults used when the parent is table-level but SSl6 finds no table: an empty rectangle
      // and zero padding.
      GxoV parentLayout = new SxoS((GxoV)zaldaNia.Geometry.RectD.Empty);
      zaldaNia.Geometry.InsetsD padding = default(zaldaNia.Geometry.InsetsD);
      if (iSlH() == null)
      {
        mxor.Resize(oxHY, zaldaNia.Geometry.SizeD.Empty);
        return;
      }

      // If nx1A.ex1T holds for the parent, the row goes inside the table, using the table's left,
      // right and bottom insets but the top inset from Txky.hxk1; otherwise inside the parent
      // row's layout and insets.
      if (nx1A.ex1T(iSlH()))
      {
        WxkL table = SSl6();
        if (table != null)
        {
          parentLayout = table.Layout;
          zaldaNia.Geometry.InsetsD labelInsets = Txky.hxk1(table);
          padding = new zaldaNia.Geometry.InsetsD(table.Insets.Left, labelInsets.Top, table.Insets.Right, table.Insets.Bottom);
        }
      }
      else
      {
        uxTH parent = iSlH();
        parentLayout = parent.Layout;
        padding = parent.Insets;
      }

      // Example: parent at (10, 20) with padding left 5 and top 8 starts at (15, 28); after
      // earlier siblings of heights 30 and 40 this row sits at (15, 98), with width parent width
      // minus horizontal insets.
      zaldaNia.Geometry.PointD childLocation = mxor.Rxoi(parentLayout);
      childLocation += new zaldaNia.Geometry.PointD(padding.Left, padding.Top);

      double rowHeight = nx1A.Hxkb(this);
      // If this row is not among the parent's g05F rows, the loop ends without changing the
      // layout.
      foreach (uxTH row in iSlH().g05F)
      {
        if (row == this)
        {
          cxou.Jxoz(oxHY, childLocation);
          mxor.Resize(oxHY, new zaldaNia.Geometry.SizeD(parentLayout.Width - padding.HorizontalInsets, rowHeight));
          return;
        }

        childLocation += new zaldaNia.Geometry.PointD(0, nx1A.Hxkb(row));
      }
    }

    /// <summary>
    /// Delegates the lookup to the owning table, if any, or to the local implementation.
    /// </summary>
    public override object Lookup(Type type)
    {
      JxJW table = SSl6() as JxJW;
      if (table == null)
      {
        return ((JxJW.Ox17)this).i05f(type);
      }

      return table.F0oH(this, type);
    }

    object JxJW.Ox17.i05f(Type type)
    {
      if (type == typeof(px12))
      {
        return new nxh7(this);
      }

      if (type == typeof(Lx1I))
      {
        return new Bxhq(this);
      }

      if (type == typeof(mx2Q))
      {
        return oxHA();
      }

      if (type == typeof(MxHz))
      {
        return this;
      }

      if (type == typeof(Bxks))
      {
        return new zxHk.WxkX(this);
      }

      if (type == typeof(Fxkm))
      {
        return Style;
      }

      if (type == typeof(Mxyi))
      {
        return this;
      }

      // Any type this row implements returns the row itself before the base lookup is asked.
      if (type.IsInstanceOfType(this))
      {
        return this;
      }

      return base.Lookup(type);
    }

    internal class Bxhq : Lx1I
    {
      private readonly uxTH row;

      public Bxhq(uxTH row)
      {
        this.row = row;
      }

      public zaldaNia.Geometry.RectD GetBounds(rxOl context)
      {
        return mxor.cxoI(row.Layout);
      }
    }

    internal sealed class nxh7 : px12
    {
      private readonly uxTH row;

      public nxh7(uxTH row)
      {
        this.row = row;
      }

      public ix1k n05d()
      {
        return new SideBorderHitTestable(row, true);
      }

      public ix1k N05L()
      {
        return new SideBorderHitTestable(row, false);
      }

      /// <summary>
      /// Hit anywhere inside the row layout, with 0 passed to ExrU.
      /// </summary>
      public ix1k r05y()
      {
        return Vxka.Create(new Txk8(IsInsideLayout));
      }

      public ix1k J05Z()
      {
        return new EdgeLineHitTestable(row, true);
      }

      public ix1k b05l()
      {
        return new EdgeLineHitTestable(row, false);
      }

      private bool IsInsideLayout(ex9E context, zaldaNia.Geometry.PointD location)
      {
        return mxor.cxoI(row.Layout).ExrU(location, 0d);
      }

      private sealed class SideBorderHitTestable : ix1k
      {
        private readonly uxTH row;
        private readonly bool left;

        public SideBorderHitTestable(uxTH row, bool left)
        {
          this.row = row;
          this.left = left;
        }

        public bool IsHit(ex9E context, zaldaNia.Geometry.PointD location)
        {
          zaldaNia.Geometry.RectD layout = mxor.cxoI(row.Layout);
          // Example: layout (0, 0, 100, 30) with side insets of 5 gives a left strip (0, 0, 5, 30)
          // and a right strip starting at x 95.
          zaldaNia.Geometry.RectD hitStrip = this.left
            ? new zaldaNia.Geometry.RectD(layout.TopLeft, new zaldaNia.Geometry.SizeD(nx1A.LxkM(row).Left, layout.Height))
            : new zaldaNia.Geometry.RectD(layout.TopRight - new zaldaNia.Geometry.PointD(nx1A.LxkM(row).Right, 0), new zaldaNia.Geometry.SizeD(nx1A.LxkM(row).Right, layout.Height));
          // Passes context.R0Zr to ExrU in the slot that IsInsideLayout fills with 0.
          return hitStrip.ExrU(location, context.R0Zr);
        }
      }

      private sealed class EdgeLineHitTestable : ix1k
      {
        private readonly uxTH row;
        private readonly bool top;

        public EdgeLineHitTestable(uxTH row, bool top)
        {
          this.row = row;
          this.top = top;
        }

        public bool IsHit(ex9E context, zaldaNia.Geometry.PointD location)
        {
          zaldaNia.Geometry.RectD layout = mxor.cxoI(this.row.Layout);
          // Tests the location against the top edge line or the bottom edge line of the layout.
          return location.Txyd(this.top ? layout.TopLeft : layout.BottomLeft, this.top ? layout.TopRight : layout.BottomRight, context.R0Zr);
        }
      }
    }
  }
}
