#nullable enable

using System;
using System.Collections.Generic;
using System.Windows;
using zaldaNia.Controls;
using zaldaNia.Graph.Styles;
using zaldaNia.Utils;

namespace zxGs
{
  /// <summary>
  /// Finds the bends of an edge near a location or inside a rectangle.
  /// </summary>
  internal sealed class CxDA : TxDp
  {
    private readonly txO9 edge;
    public CxDA(txO9 owner) => edge = owner;

    public WxLX? R04g(ex9E context, zaldaNia.Geometry.PointD location) {
      double closestDistance = double.MaxValue;
      double radius = context.R0Zr;
      // radius becomes R0Zr² × 1.5 and is compared with squared distances. For example, R0Zr 4
      // gives 24, which accepts bends within about 4.9 units.
      radius *= radius * 1.5;
      WxLX? closestBend = null;
      foreach (WxLX bend in edge.Bends) {
        double dx = bend.Location.X - location.X;
        double dy = bend.Location.Y - location.Y;
        double distance = dx * dx + dy * dy;
        // The comparison is strict, so on equal distances the earliest bend in Bends wins. If no
        // bend is in range, null is returned.
        if (distance < radius && distance < closestDistance) {
          closestDistance = distance;
          closestBend = bend;
        }
      }
      return closestBend;
    }

    public IEnumerable<WxLX> S04S(ex9E fx3, zaldaNia.Geometry.RectD clip) {
      IList<WxLX>? list = null;
      foreach (WxLX bend in edge.Bends) {
        // ExrU is tested with R0Zr as tolerance, so bends just outside the clip can still count.
        if (!clip.ExrU(cxou.Ux5E(bend.Location), fx3.R0Zr))
          continue;
        // The list is created only on the first hit, with room for every bend.
        list ??= new List<WxLX>(edge.Bends.Count);
        list.Add(bend);
      }
      // With no hits the shared empty enumerable is returned, not a new list.
      return list ?? xxDX<WxLX>.YxDD;
    }
  }

  /// <summary>
  /// An empty enumerable.
  /// </summary>
  internal sealed class xxDX<T> : IEnumerable<T>
  {
    /// <summary>
    /// Private constructor, so YxDD is the only instance for each T.
    /// </summary>
    private xxDX()
    {
    }

    public System.Collections.Generic.IEnumerator<T> GetEnumerator()
    {
      return f30r<T>.t30o;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    [Fxfb]
    public static readonly IEnumerable<T> YxDD = new xxDX<T>();
  }

  /// <summary>
  /// Provides the lookup results for a <see cref="txO9"/>.
  /// </summary>
  internal class OxDm : KxDl<txO9> {
    public OxDm() : this(null) {
    }

    public OxDm(txO9? owner) : base(owner) {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void a(txO9? value) {
      base.a(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public txO9? a() {
      // Reads the same owner as the base b().
      return base.b();
    }

    /// <summary>
    /// Looks up the tool interface implementation of the specified type
    /// and returns an instance of a class that implements this interface
    /// in the specific base context of the specified edge.
    /// </summary>
    /// <param name="owner">The item that is the base context for the lookup operation.</param>
    /// <param name="forType">This argument specifies the interface to look up.</param>
    /// <param name="fallbackContext">The base context of the item</param>
    /// <param name="labelContext">The context to use if this context doesn't support the specified type</param>
    /// <returns>An implementation of <paramref name="forType"/>.</returns>
    protected override object? a04w(txO9 owner, Type forType, VxaX fallbackContext, VxaX labelContext) {
      // These two types are answered before the renderer context, so a renderer cannot replace
      // them.
      if (forType == typeof(ExDs)) {
        return owner.Style;
      }
      if (forType == typeof(Rxmr)) {
        return new ixmm(owner);
      }

      ExDs style = owner.Style;
      // A non-null answer from the renderer's context takes precedence over every default below.
      object? result = style.Renderer.GetContext(owner, style).Lookup(forType);
      if (result != null) {
        return result;
      }

      if (forType == typeof(Fx5n)) {
        return new Ixmc(owner);
      }
      if (forType == typeof(TxDp)) {
        return new CxDA(owner);
      }
      if (forType == typeof(QxAM)) {
        return new EdgeSelectionIndicatorInstaller();
      }
      if (forType == typeof(Jxml)) {
        return new axmg(owner);
      }
      if (forType == typeof(cxmf)) {
        return new Vxmy(owner);
      }
      if (forType == typeof(IListEnumerable<WxLX>)) {
        // Returns the edge's own bend collection, not a copy.
        return owner.Bends;
      }
      if (forType == typeof(BxmE)) {
        return uxmK.kxmj;
      }
      if (forType == typeof(Pxm4)) {
        return Mxm9.XxmN;
      }
      if (forType == typeof(ExHV)) {
        return Gxmo.a();
      }
      if (forType == typeof(ixDF)) {
        return style.Renderer.GetMarqueeTestable(owner, style);
      }
      if (forType == typeof(DxDI)) {
        return new bxm8(owner);
      }
      if (forType == typeof(Rxmh)) {
        return style.Renderer.d040(owner, style);
      }
      if (forType == typeof(ix1k)) {
        return style.Renderer.GetHitTestable(owner, style);
      }
      if (forType == typeof(PxmY)) {
        return new FxmR();
      }
      if (forType == typeof(IxAe)) {
        return new EdgeFocusIndicatorInstaller();
      }
      if (forType == typeof(YxAj)) {
        return new EdgeHighlightIndicatorInstaller();
      }
      if (forType == typeof(qxDu)) {
        return gxm0.DxmB;
      }
      if (forType == typeof(NxDh)) {
        return new QxmI();
      }
      if (forType == typeof(fxDz)) {
        return xxmW.LxmP;
      }
      // Every type not handled above goes to the label context.
      return labelContext.Lookup(forType);
    }
  }
}
