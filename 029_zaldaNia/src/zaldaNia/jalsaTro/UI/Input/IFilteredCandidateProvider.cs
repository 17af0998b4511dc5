using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Offers the port candidates of an item (a node or an edge) that an edge may start or end at:
  /// all of them, those fit for a given candidate at the other end, or those fit for a given edge.
  /// The graph and the edge creation look it up on the item.
  /// </summary>
  public interface IFilteredCandidateProvider
  {
    /// <summary>The candidates an edge may end at, for the given candidate at its source.</summary>
    IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context, IPortCandidate target);

    /// <summary>The candidates an edge may start at, for the given candidate at its target.</summary>
    IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context, IPortCandidate source);

    /// <summary>The candidates the given edge may end at.</summary>
    IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context, IEdge edge);

    /// <summary>The candidates the given edge may start at.</summary>
    IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context, IEdge edge);

    /// <summary>All the candidates an edge may end at.</summary>
    IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context);

    /// <summary>All the candidates an edge may start at.</summary>
    IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context);
  }
}
