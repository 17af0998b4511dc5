using System.Collections.Generic;
using zaldaNia.Canvas;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs {
  /// <summary>
  /// A node port candidate provider that returns a single port candidate for the node,
  /// derived from the source of the edge that is being created.
  /// </summary>
  internal class dVie : Vxsl {
    readonly Lx9w node;

    public dVie([Fxfb] Lx9w node) {
      this.node = node;
    }

    /// <summary>
    /// Only an edge with a known source node gets a candidate. Otherwise the empty sequence is
    /// returned and this node offers no port.
    /// </summary>
    protected override IEnumerable<exsO> GetPortCandidates(ex9E edge) {
      var sourceNode = Xx6i.hx62(edge);
      if (sourceNode == null) {
        return xxDX<exsO>.YxDD;
      }
      // A single candidate is built anew on each call from the edge's source node and this node.
      // The edge's current source therefore decides the location.
      return new exsO[] {
        new oxFE(node,
                 Xx6i.Wxvr(sourceNode, node, null),
                 HxFy.Free) { IxFb = Xx6i.txv9(sourceNode, node) }
      };
    }
  }
}
