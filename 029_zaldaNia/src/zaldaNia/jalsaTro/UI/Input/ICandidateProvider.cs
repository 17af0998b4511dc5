using System.Collections.Generic;
using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Offers the ports an edge's end may be moved to: the candidates at its source and those at its
  /// target. The edge end drag looks it up on the edge.
  /// </summary>
  public interface ICandidateProvider
  {
    /// <summary>The candidates for the edge's source end.</summary>
    IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context);

    /// <summary>The candidates for the edge's target end.</summary>
    IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context);
  }
}
