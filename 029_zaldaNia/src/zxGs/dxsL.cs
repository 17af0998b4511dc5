/*
 * Answers type lookups for a node in a fixed order. Fxkm gets the style; then anything the style
 * renderer's context offers; then a default per known type; and finally localContext. The nested
 * uxsy offers the node's existing free ports as candidates (via Txs7) and falls back to a single
 * center candidate (via LxsN). Vxsl routes every candidate query to GetPortCandidates. Its LxFW
 * candidates call back into the owning Vxsl, so that Vxsl's location model and Tag apply when a
 * candidate is resolved or turned into a port.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
  /// <summary>
  /// Provides the lookup of a <see cref="INode"/>.
  /// </summary>  
  internal class dxsL : KxDl<INode>
  {
    public dxsL () { }
    public dxsL (INode owner) : base (owner) { }
    protected override object a04w (INode owner, Type type, VxaX context, VxaX localContext)
    {
      // Answered before the renderer context is asked, so a style cannot replace it.
      if (type == typeof (Fxkm)) return owner.Style;

      var style = owner.Style;
      var renderer = style.Renderer;
      // Whatever the renderer context returns overrides every default below, including the
      // indicator installers and reshape handling.
      var buddy = renderer.GetContext (owner, style).Lookup (type); // ask the style
      if (buddy != null) return buddy;

      if (type == typeof (ix1k)) return owner.Style.Renderer.GetHitTestable (owner, owner.Style);
      // Selection, focus and highlight each get a new RectangleIndicatorInstaller on owner.Layout
      // with their matching template key.
      if (type == typeof (QxAM)) return new RectangleIndicatorInstaller (owner.Layout, RectangleIndicatorInstaller.SelectionTemplateKey);
      if (type == typeof (IxAe)) return new RectangleIndicatorInstaller (owner.Layout, RectangleIndicatorInstaller.FocusTemplateKey);
      if (type == typeof (pxsd)) return new Dxsa (owner);
      if (type == typeof (ixDF)) return owner.Style.Renderer.GetMarqueeTestable (owner, owner.Style);
      if (type == typeof (DxDI)) return mxDi.GxD6 (owner.Layout);
      if (type == typeof (Jxml)) return new uxsy (owner);
      if (type == typeof (YxAj)) return new RectangleIndicatorInstaller (owner.Layout, RectangleIndicatorInstaller.HighlightTemplateKey);
      if (type == typeof (yxs2))
      {
        var reshapeHandler = new zxsi (owner);
        // The handler is wrapped in uxnI only when a WxkL is found for the node.
        if (PxaH.TxaJ<WxkL> (owner) == null) return reshapeHandler;
        return new uxnI (reshapeHandler, owner, PxaH.TxaJ<WxkL> (owner));
      }
      if (type == typeof (Fx5n)) return new Xx5J (owner);
      if (type == typeof (MxnN)) return style.Renderer.a04t (owner, style);
      if (type == typeof (DxD7)) return GxnS.qxn0;
      if (type == typeof (axnz))
      {
        // The reshape handler is looked up through the full context, so a replaced or wrapped yxs2
        // is used. An existing LxsH is carried over as ixsz, and with no handler the request falls
        // through to localContext.
        var reshapeHandler = context.Lookup (typeof (yxs2)) as yxs2;
        if (reshapeHandler == null) return localContext.Lookup (type);
        var oldHandlerProvider = context.Lookup (typeof (LxsH)) as LxsH;
        var handleProvider = new fxsJ (owner, reshapeHandler, HandlePositions.Border);
        if (oldHandlerProvider != null) handleProvider.ixsz = oldHandlerProvider;
        return handleProvider;
      }
      if (type == typeof (qxDu)) return bxn7.pxnU;
      if (type == typeof (Rx4v)) return YxnY.Oxnu;
      if (type == typeof (xxnf)) return axnd.nxnO;

      // Any type not listed above is deferred to localContext.
      return localContext.Lookup (type);
    }


    private class uxsy : Vxsl
    {
      private readonly INode node;

      public uxsy (INode node)
      {
        this.node = node;
      }

      protected override IEnumerable<exsO> GetPortCandidates (ex9E context)
      {
        // Txs7 is skipped when the node has no ports. Its I048 runs once to test for any candidate
        // and again to produce the returned sequence.
        if (node.S0yk.Count != 0)
        {
          var existingPorts = new Txs7 (node);
          if (existingPorts.I048 (context).GetEnumerator ().MoveNext ())
            return existingPorts.I048 (context);
        }
        return new LxsN (node).I048 (context);
      }
    }
  }

  /// <summary>Base class for candidates that provide port candidates for an owner.</summary>
  public abstract class Vxsl : Jxml
  {
    /// <summary>
    /// Used for a new candidate or port whenever the source candidate carries no location model.
    /// </summary>
    private uxZs portLocationModel;
    private object tag;

    /// <summary>Template method for concrete implementations.</summary>
    [Fxfb]
    protected abstract IEnumerable<exsO> GetPortCandidates ([Fxfb] ex9E context);

    /// <summary>
    /// Gets or sets the port location model used for dynamically created ports.
    /// </summary>
    [CanBeNull]
    public uxZs dxs4
    {
      get { return portLocationModel; }
      set { portLocationModel = value; }
    }

    /// <summary>
    /// Adds one candidate for each existing port of the owner.
    /// </summary>
    protected virtual void C04U([Fxfb] Lx9w owner, [Fxfb] IList<exsO> list)
    {
      foreach (YxZ2 item in owner.S0yk)
        list.Add(new oxFE(item));
    }

    [Fxfb]
    protected oxFE fxsr([Fxfb] Lx9w owner, [Fxfb] fxZm locationParameter, bool valid = true)
    {
      // The initializer runs after LxFW's constructor, so passing valid as false still yields an
      // Invalid candidate.
      var portCandidate = new LxFW(this, owner, locationParameter) { a046 = valid ? HxFy.Valid : HxFy.Invalid };
      return portCandidate;
    }

    /// <summary>
    /// Returns the candidate as-is unless it is dynamic; for a dynamic candidate a new candidate
    /// for the given location is created.
    /// </summary>
    [Fxfb]
    protected virtual exsO y04N([Fxfb] ex9E context, [Fxfb] oxFE candidate, PointD location)
    {
      // Only Dynamic candidates are rebuilt. The copy takes the Model, h0yy, the location model
      // (falling back to dxs4) and PxFg (falling back to Tag), then resolves itself for the
      // location.
      if (candidate.a046 == HxFy.Dynamic)
      {
        var result = new oxFE(candidate.Owner, (fxZm) null, HxFy.Valid);

        result.Model = candidate.Model;
        result.IxFS(candidate.h0yy());
        uxZs locModel = candidate.IxFb;
        if(locModel == null) locModel = dxs4; // default local model
        result.IxFb = locModel;
        result.PxFg = candidate.PxFg ?? Tag;
  
        return result.y04N(context, location);
      }
      return candidate;
    }

    /// <summary>
    /// Returns the port of the candidate if it has one; otherwise a port is created.
    /// Dynamic candidates are not supported.
    /// </summary>
    [Fxfb]
    protected virtual YxZ2 ySNW([Fxfb] ex9E context, [Fxfb] oxFE candidate)
    {
      // An existing port is returned as is. A non-dynamic candidate is copied the same way as in
      // y04N and then creates its port through c04J, while a Dynamic one throws.
      if (candidate.O042 != null)
        return candidate.O042;
      if (candidate.a046 != HxFy.Dynamic)
      {
        var result = new oxFE(candidate.Owner, (fxZm) null, HxFy.Valid);

        result.Model = candidate.Model;
        result.IxFS(candidate.h0yy());
        uxZs locModel = candidate.IxFb;
        if(locModel == null) locModel = dxs4; // default local model
        result.IxFb = locModel;
        result.PxFg = candidate.PxFg ?? Tag;
  
        return result.c04J(context);
      }
      throw new NotSupportedException("Cannot create instance of dynamic port candidate.");
    }


    /// <summary>
    /// Gets or sets a user value that is used as the tag of dynamically created ports.
    /// </summary>
    [CanBeNull]
    public object Tag
    {
      get { return tag; }
      set { tag = value; }
    }

    /// <summary>
    /// All four candidate queries ignore the given candidate and the source/target distinction.
    /// </summary>
    public virtual IEnumerable<exsO> I048(ex9E context, exsO candidate)
    {
      return GetPortCandidates (context);
    }

    public virtual IEnumerable<exsO> GetTargetPortCandidates(ex9E context, exsO candidate)
    {
      return GetPortCandidates (context);
    }

    public virtual IEnumerable<exsO> I048(ex9E context)
    {
      return GetPortCandidates (context);
    }

    public virtual IEnumerable<exsO> GetTargetPortCandidates(ex9E context)
    {
      return GetPortCandidates (context);
    }

    private sealed class LxFW : oxFE
    {
      private readonly Vxsl nodeCandidate;
      public LxFW([Fxfb] Vxsl nodeCandidate, Lx9w owner, fxZm locationParameter) : base(owner, locationParameter, HxFy.Valid)
      {
        this.nodeCandidate = nodeCandidate;
        this.a046 = HxFy.Valid;
      }

      /// <summary>
      /// Both overrides send the work back to the owning Vxsl, so its dxs4 and Tag take effect.
      /// </summary>
      public override exsO y04N(ex9E context, PointD anchor)
      {
        return nodeCandidate.y04N(context, this, anchor);
      }

      protected override YxZ2 ySNW(ex9E context, ox6I graph, fxZm locationParameter, uxZs locationModel, object tag)
      {
        return nodeCandidate.ySNW(context, this);
      }
    }
  }

  /// <summary>
  /// Candidate that offers the owner's ports which have no adjacent edges.
  /// </summary>
  internal class Txs7 : Vxsl
  {
    private readonly Lx9w node;

    public Txs7(Lx9w node)
    {
      this.node = node;
    }

    protected override IEnumerable<exsO> GetPortCandidates (ex9E context)
    {
      IList<exsO> listCandidates = new List<exsO>();
      // Returns an empty list when hx62 yields nothing. Otherwise a port is offered only when D0lF
      // with Hxv2.All returns zero items for it.
      var source = Xx6i.hx62(context);
      if (source != null)
      {
        using (var iterator = node.S0yk.GetEnumerator())
        {
          while (true)
          {
            if (!iterator.MoveNext())
              break;
            YxZ2 item = iterator.Current;
            if (source.D0lF(item, Hxv2.All).Count == 0)
              listCandidates.Add(new oxFE(item));
          }
        }
      }
      return listCandidates;

    }
  }
  
  /// <summary>
  /// Candidate that takes the node's center as the single port.
  /// </summary>
  internal class LxsN : Vxsl
  {
    private readonly INode node;

    public LxsN(INode node)
    {
      this.node = node;
    }

    protected override IEnumerable<exsO> GetPortCandidates(ex9E context)
    {
      // Always exactly one candidate, anchored at the node's center.
      return new exsO[]
        {
          new oxFE((Lx9w) this.node, zaldaNia.Graph.PortLocationModels.FreeNodePortLocationModel.NodeCenterAnchored, HxFy.Valid)
        };
    }
  }
}
