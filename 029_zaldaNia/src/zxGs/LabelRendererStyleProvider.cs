#nullable enable

using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace zxGs
{
  /// <summary>
  /// Provides the lookup results for a <see cref="WxLX"/>.
  /// </summary>
  internal class exDZ : KxDl<WxLX> {
    /// <summary>
    /// With no owner, Lookup(Type) returns null until an owner is set.
    /// </summary>
    public exDZ() : this(null) {
    }

    public exDZ(WxLX? owner) : base(owner) {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void a(WxLX? value) {
      base.a(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public WxLX? a() {
      // Reads the same field as the base b(); both accessors stay interchangeable.
      return bxDr;
    }

    /// <summary>
    /// Looks up the tool interface implementation of the specified type
    /// and returns an instance of a class that implements this interface
    /// in the specific base context of the specified bend.
    /// </summary>
    /// <param name="owner">The item that is the base context for the lookup operation.</param>
    /// <param name="forType">This argument specifies the interface to look up.</param>
    /// <param name="fallbackContext">The context that provides the layout of the item</param>
    /// <param name="labelContext">The context to use if this context doesn't support the specified type</param>
    /// <returns>Null if the lookup fails, otherwise an implementation of <paramref name="forType" />.</returns>
    protected override object? a04w(WxLX owner, Type forType, VxaX fallbackContext, VxaX labelContext) {
      // The sxO6 result needs a jxOa from the fallback context. Lookup(Type) passes the bend
      // itself there; Lookup(owner, type) passes the owner only when a label context link is set.
      // Without a jxOa no result is returned.
      if (forType == typeof(sxO6)) {
        jxOa? layout = fallbackContext.Lookup(typeof(jxOa)) as jxOa;
        if (layout == null) {
          return null;
        }
        return new yxvA(layout, System.Windows.Input.Cursors.Hand, nxHS.Move, owner);
      }
      if (forType == typeof(DxD7)) {
        // Shared instances are returned for these types, so they must not hold per-bend state.
        return wxDU.nxDN;
      }
      if (forType == typeof(axHg)) {
        return dxD5.MxDO;
      }
      if (forType == typeof(DxDI)) {
        // A new point hit tester is made from the bend's location on each lookup.
        return mxDi.FromPoint(owner.Location);
      }
      // Every type not handled above is answered by the label context, which may also return null.
      return labelContext.Lookup(forType);
    }
  }

  /// <summary>
  /// Base class for lookup providers that work on a context item and can forward lookups to a label context.
  /// </summary>
  /// <typeparam name="TTargetContext">The type of the item this provider works on.</typeparam>
  internal abstract class KxDl<TTargetContext> : SxTo, px8l, VxaX where TTargetContext : class, VxaX {
    /// <summary>
    /// This may be null even though it is not declared nullable; Lookup(Type) checks for that.
    /// </summary>
    protected TTargetContext bxDr;
    private LabelContextLink? labelContextLink;
    /// <summary>
    /// Subclasses answer the types they know and hand every other type to labelContext.
    /// </summary>
    protected abstract object? a04w([Fxfb] TTargetContext owner, [Fxfb] Type forType, VxaX fallbackContext, VxaX labelContext);

    public KxDl() : this(null) {
    }

    public KxDl(TTargetContext? owner) {
      bxDr = owner!;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void a(TTargetContext? value) {
      bxDr = value!;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TTargetContext? b() {
      return bxDr;
    }

    /// <summary>
    /// Sets the label context.
    /// </summary>
    /// <param name="context">The context to set.</param> 
    public void t05m(px8l context) {
      // Each call replaces the previous link. Until one is set, Lookup(owner, type) passes
      // hx8r.ix82 as both contexts.
      labelContextLink = new LabelContextLink(context);
    }

    /// <summary>
    /// Looks up the tool interface implementation of the specified type
    /// and returns an instance of a class that implements this interface
    /// </summary>
    /// <param name="type">The type to look up.</param>
    /// <returns>Null if the lookup fails, otherwise an implementation of <paramref name="type" />.</returns>
    public virtual object? Lookup(Type type) {
      if (bxDr == null) return null;
      // This overload passes the owner as its own fallback context and ignores any label context
      // link.
      return a04w(bxDr, type, bxDr, hx8r.ix82);
    }

    /// <summary>
    /// Looks up the tool interface implementation of the specified type, as it is
    /// required by the given object and returns an instance of a class that implements
    /// this interface or null.
    /// </summary>
    /// <param name="owner">The item.</param>
    /// <param name="type">The type to look up.</param>
    /// <returns>Null if the lookup fails, otherwise an implementation of <paramref name="type" />.</returns>
    public virtual object? Lookup(object? owner, Type type) {
      // An owner of another type, or null, yields null without consulting any context.
      TTargetContext? ct = owner as TTargetContext;
      if (ct != null)
      {
        if (labelContextLink == null) {
          return a04w(ct, type, hx8r.ix82, hx8r.ix82);
        }
        // The shared link keeps only the owner of the latest call, so the label context answers
        // for that item.
        labelContextLink.item = ct;
        return a04w(ct, type, ct, labelContextLink);
      }
      return null;
    }

    /// <summary>
    /// Provides a link to a label context when needed.
    /// </summary>
    private class LabelContextLink : VxaX {
      private readonly px8l context;
      internal object? item;

      public LabelContextLink(px8l context) {
        this.context = context;
      }

      public object? Lookup(Type type) {
        // Uses the item stored by the most recent Lookup(owner, type) call, not one fixed at
        // construction.
        return context.Lookup(item, type);
      }
    }
  }
}
