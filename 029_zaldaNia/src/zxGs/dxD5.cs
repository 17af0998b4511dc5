/*
 * Adds snap candidates for a dragged bend to the collector `gc`: one kind from nearby orthogonal
 * snap lines, one from the grid. `J0yU` picks which kinds run from flags on the context. Snap-line
 * candidates get weight 0.1 and grid candidates weight 1000. Grid candidates move the point
 * `gc.hxO3()` by the offset between the grid point and the dragged location. The bend lookup in
 * `exDZ` hands out the shared `MxDO` instance for `axHg`.
 */
#nullable enable
using System;
using System.Windows;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
  /// <summary>
  /// Adds snap results for a bend that is being dragged.
  /// </summary>
  internal sealed class dxD5 : axHg
  {
    public void J0yU(Tx9x context, QxOc gc, PointD location, WxLX bend) {
      if (context.mx9u) {
        QxD4(context, gc, location, bend);
      }
      // Grid snapping runs only when some `LxH4` grid flag is set in `FxCs` and `vxQ1()` returns
      // zero.
      if (context.FxCs != 0 && context.vxQ1() == 0) {
        AddGridSnapResults(context, gc, location, bend);
      }
    }

    /// <summary>
    /// Adds snap results for the snap lines close to the given location.
    /// </summary>
    internal static void QxD4(Tx9x context, QxOc gc, PointD location, WxLX bend) {
      double locx = location.X;
      double locy = location.Y;
      // The search rectangle is twice the snap distance `gc.uxO0()` wide and high, so it can hold
      // lines up to that distance away.
      RectD rect = RectD.Kxrp(location, new SizeD(gc.uxO0() * 2, gc.uxO0() * 2));
      // `tx95` and `tx99` are each queried for both orientations, so a location can collect up to
      // four groups of candidate lines.
      foreach (OrthogonalSnapLine snapLine in context.tx95(eVO7.Horizontal, fV7G.Horizontal, rect)) {
        AddSnapLineResult(snapLine, locx, locy, gc, bend);
      }
      foreach (OrthogonalSnapLine snapLine in context.tx95(eVO7.Vertical, fV7G.Vertical, rect)) {
        AddSnapLineResult(snapLine, locx, locy, gc, bend);
      }
      foreach (OrthogonalSnapLine snapLine in context.tx99(eVO7.Horizontal, fV7G.Horizontal, rect)) {
        AddSnapLineResult(snapLine, locx, locy, gc, bend);
      }
      foreach (OrthogonalSnapLine snapLine in context.tx99(eVO7.Vertical, fV7G.Vertical, rect)) {
        AddSnapLineResult(snapLine, locx, locy, gc, bend);
      }
    }

    /// <summary>
    /// Adds a snap result if the location is close to the given snap line.
    /// </summary>
    private static void AddSnapLineResult(OrthogonalSnapLine sl, double locx, double locy, QxOc gc, WxLX bend) {
      double r = sl.CVOC();
      double num = sl.zVOQ();
      switch (sl.Orientation) {
        case eVO7.Horizontal:
          // `zVOQ()` and `CVOC()` bound the line's extent: a horizontal line at y=100 spanning
          // 10..50 accepts location (30, 97). With snap distance 5, the offset is 3, so a result
          // at (30, 100) is added.
          if (r < locx || num > locx) break;
          PointD pointD1 = sl.rVCg();
          double num1 = pointD1.Y - locy;
          if (Math.Abs(num1) >= (double) gc.uxO0()) break;
          gc.A0ZZ(new dVOy(0.1, num1, sl.Tag, sl, new PointD(locx, pointD1.Y), bend, nx2X.SnappedY));
          break;
        // Vertical lines mirror the horizontal case, checking the y extent and snapping only X.
        default:
          if (r < locy || num > locy) break;
          PointD pointD2 = sl.rVCg();
          double num2 = pointD2.X - locx;
          if (Math.Abs(num2) >= (double) gc.uxO0()) break;
          gc.A0ZZ(new dVOy(0.1, num2, sl.Tag, sl, new PointD(pointD2.X, locy), bend, nx2X.SnappedX));
          break;
      }
    }

    private void AddGridSnapResults(Tx9x context, QxOc gc, PointD location, WxLX bend) {
      AddGridSnapResult(context, gc, location, bend);
    }

    private void AddGridSnapResult(Tx9x context, QxOc gc, PointD location, WxLX bend) {
      PxrR loc = new PxrR();
      cxou.Jxoz(loc, location);

      // A snap context set on `context.uxQo` takes precedence over one looked up from the
      // collector's context.
      Ex9P<WxLX>? snapContext = context.uxQo;
      if (snapContext == null) {
        snapContext = PxaH.TxaJ<Ex9P<WxLX>>(gc.Context);
      }
      // `SnapToGrid` receives `loc`, and `cxDq` then treats it as the grid point, but only when
      // the call returns true.
      if (snapContext != null && snapContext.SnapToGrid(gc.Context, bend, loc, ExOf.True, ExOf.True)) {
        cxDq(loc, location, context, gc, snapContext, bend, this);
      }
    }

    internal static void cxDq<TItem>(PxrR point, PointD location, Tx9x context, QxOc gc, Ex9P<TItem> snapContext, TItem item, object tag) {
      PointD diff = cxou.Ux5E(point) - location;
      bool whorizontally = Math.Abs(diff.X) < gc.LxOM();
      bool wvertically = Math.Abs(diff.Y) < gc.LxOM();
      // A point result needs both axes within `gc.LxOM()`. If only one axis is close, a
      // single-axis line result may follow, depending on the line flags.
      if (whorizontally && wvertically &&
          ((context.FxCs & LxH4.GridPoints) == LxH4.GridPoints || (context.FxCs & LxH4.Lines) == LxH4.Lines)) {
        PointD fixedloc = new PointD(gc.hxO3().X + diff.X, gc.hxO3().Y + diff.Y);
        gc.A0ZZ(px21.Fx2k(fixedloc, 1000, item, new kVCP<TItem>(snapContext, cxou.Ux5E(point)), nx2X.SnappedXy));
        return;
      }
      if (whorizontally && (context.FxCs & LxH4.VerticalLines) == LxH4.VerticalLines) {
        PointD fixedloc = new PointD(gc.hxO3().X + diff.X, gc.hxO3().Y);
        // The drawn line reaches one grid spacing from the grid point toward the dragged location.
        // With grid Y 100, spacing 20 and location Y 110, it spans 100..120. When the Y values are
        // equal, it spans 80..120.
        double from = location.Y > point.Y ? point.Y : point.Y - snapContext.t0yH();
        double to = location.Y < point.Y ? point.Y : point.Y + snapContext.t0yH();
        gc.A0ZZ(new dVOy(1000, diff.X, item, new wV7B(point, eVO7.Vertical, fV7G.Center, SnapLine.SnapLineFixedLineKey!, cxou.Ux5E(point), from, to, tag, 500), fixedloc, item, nx2X.SnappedX));
        return;
      }
      if (wvertically && (context.FxCs & LxH4.HorizontalLines) == LxH4.HorizontalLines) {
        PointD fixedloc = new PointD(gc.hxO3().X, gc.hxO3().Y + diff.Y);
        double from = location.X > point.X ? point.X : point.X - snapContext.D0yv();
        double to = location.X < point.X ? point.X : point.X + snapContext.D0yv();
        gc.A0ZZ(new dVOy(1000, diff.Y, item, new wV7B(point, eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineFixedLineKey!, cxou.Ux5E(point), from, to, tag, 500), fixedloc, item, nx2X.SnappedY));
      }
    }

    /// <summary>
    /// The class keeps no instance state, so this one instance is shared.
    /// </summary>
    internal static readonly axHg MxDO = new dxD5();
  }
}
