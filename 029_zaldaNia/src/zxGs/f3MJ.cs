/*
 * Decorates cxmf lookups for edges in a slave view of a master-slave set. Based on view.e(edge),
 * the lookup returns one of four things: the base provider, a Vxmy, a Y3BS that keeps only
 * candidates on the edge's own source or target owner, or an F3Mh. The F3Mh queries the master
 * edge's provider through a Q3B3 context and wraps each result as c3BW.
 */
using System.Collections.Generic;
using zaldaNia.Graph;

namespace zxGs {
  /// <summary>
  /// Lookup decorator for a master-slave set in the slave model.
  /// </summary>
  internal sealed class f3MJ : ExT7 {
    private readonly e3E1 view;

    public f3MJ(e3E1 view) {
      this.view = view;
    }

    public override object Lookup(object item, System.Type type) {
      if (type == typeof(cxmf)) {
        // Every item requested for cxmf is cast to txO9, so a non-edge item throws
        // InvalidCastException.
        txO9 edge = (txO9) item;
        e3E1.o3gm info = view.e(edge);
        if (info == null) {
          return base.Lookup(item, type);
        } else if (info.V3gh) {
          // When info.a() is above 1, a Vxmy for the edge is returned and the base provider is not
          // consulted.
          if (info.a() > 1) {
            return new Vxmy(edge);
          }
          cxmf provider = base.Lookup(item, type) as cxmf;
          if (provider == null) {
            return null;
          }
          return new Y3BS(provider, edge);
        }
        // Otherwise the provider of the edge that view.s0C1 maps to is used. If that edge has no
        // provider, the result is null.
        cxmf masterProvider = PxaH.TxaJ<cxmf>(view.s0C1<txO9>(edge));
        if (masterProvider == null) {
          return null;
        }
        return new F3Mh(view, masterProvider);
      }
      return base.Lookup(item, type);
    }

    internal class F3Mh : cxmf {
      private readonly e3E1 view;
      private readonly cxmf wrapped;

      public F3Mh(e3E1 view, cxmf wrapped) {
        this.view = view;
        this.wrapped = wrapped;
      }

      public IEnumerable<exsO> I048(ex9E context) {
        return MapCandidates(wrapped.I048(WrapContext(context)));
      }

      private c3BW.Q3B3 WrapContext(ex9E context) {
        return new c3BW.Q3B3(view, context);
      }

      public IEnumerable<exsO> b04L(ex9E context) {
        return MapCandidates(wrapped.b04L(WrapContext(context)));
      }

      /// <summary>
      /// Candidates whose owner does not map to an INode through view.q0CT are dropped, and the
      /// rest are wrapped as c3BW.
      /// </summary>
      private List<exsO> MapCandidates(IEnumerable<exsO> candidates) {
        List<exsO> result = new List<exsO>();
        foreach (exsO candidate in candidates) {
          if (view.q0CT<Lx9w>(candidate.Owner) is INode) {
            result.Add(new c3BW(view, candidate));
          }
        }
        return result;
      }
    }

    internal class Y3BS : cxmf {
      private readonly cxmf wrapped;
      private readonly txO9 edge;

      public Y3BS(cxmf wrapped, txO9 edge) {
        this.wrapped = wrapped;
        this.edge = edge;
      }

      public IEnumerable<exsO> I048(ex9E context) {
        List<exsO> result = new List<exsO>();
        foreach (exsO candidate in wrapped.I048(context)) {
          // Only candidates owned by the owner of the edge's current source port are kept. b04L
          // applies the same rule to the target port's owner.
          if (candidate.Owner == edge.SourcePort.Owner) {
            result.Add(candidate);
          }
        }
        return result;
      }

      public IEnumerable<exsO> b04L(ex9E context) {
        List<exsO> result = new List<exsO>();
        foreach (exsO candidate in wrapped.b04L(context)) {
          if (candidate.Owner == edge.TargetPort.Owner) {
            result.Add(candidate);
          }
        }
        return result;
      }
    }
  }
}
