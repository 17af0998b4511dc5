using System.Collections.Generic;
using zaldaNia.Canvas;
using zaldaNia.Graph;
using zaldaNia.Utils;

namespace zxGs {
  /// <summary>
  /// A node port candidate provider that provides a fixed set of port candidates for port binding.
  /// </summary>
  internal class JViB : Vxsl {
    /// <summary>
    /// The same list instance is handed out by a() and returned for every edge, so entries added
    /// later are offered too.
    /// </summary>
    readonly IList<exsO> candidates = new List<exsO>();

    /// <summary>
    /// Creates a new fixed port candidate for the given port owner and port location.
    /// </summary>
    public virtual exsO a([Fxfb] Lx9w pOwner, [Fxfb] fxZm location) {
      // Wraps the location in a new candidate for pOwner, adds it to the fixed list and returns
      // it.
      return a(fxsr(pOwner, location, true));
    }

    /// <summary>The fixed port candidates.</summary>
    public IList<exsO> a() {
      return candidates;
    }

    /// <summary>Adds a port candidate for each existing port of the given node.</summary>
    /// <param name="node">The node instance.</param>
    public virtual void a([Fxfb] Lx9w node) {
      // Takes a snapshot of the ports the node has now. Ports added to the node later get no
      // candidate unless this is called again.
      foreach (YxZ2 port in node.S0yk) {
        a(new oxFE(port));
      }
    }

    /// <summary>Adds the port to the list of port candidates.</summary>
    public virtual exsO a(exsO portCandidate) {
      // Duplicates are not checked, so adding the same candidate twice offers it twice.
      candidates.Add(portCandidate);
      return portCandidate;
    }

    protected override IEnumerable<exsO> GetPortCandidates(ex9E edge) {
      // The edge is ignored: every edge sees the same fixed list.
      return candidates;
    }
  }
}
