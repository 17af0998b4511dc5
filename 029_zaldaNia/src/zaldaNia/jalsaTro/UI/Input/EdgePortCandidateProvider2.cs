using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// An <see cref="EdgePortCandidateProvider"/> that uses the candidate provider of the
  /// owner at the opposite end of the edge, if there is one.
  /// </summary>
  public class EdgePortCandidateProvider2 : EdgePortCandidateProvider
  {
    /// <summary>
    /// Creates a new instance for the given edge.
    /// </summary>
    public EdgePortCandidateProvider2(IEdge edge) : base(edge)
    {
    }

    /// <summary>
    /// Returns the candidates of the provider of the edge's target port owner if it is available,
    /// otherwise the base behavior is called.
    /// </summary>
    public override IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context)
    {
      // Outgoing candidates are delegated to the provider found on the target owner, which
      // receives the edge so it can filter by the opposite end.
      IFilteredCandidateProvider other = edge.TargetPort.Owner.Lookup(typeof(IFilteredCandidateProvider)) as IFilteredCandidateProvider;
      if (other != null)
      {
        return other.GetOutgoingCandidates(context, edge);
      }
      // With no provider on the target owner, this falls back to the base edge-based candidates.
      return base.GetOutgoingCandidates(context);
    }


    /// <summary>
    /// Returns the candidates of the provider of the edge's source port owner if it is available,
    /// otherwise the base behavior is called.
    /// </summary>
    public override IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context)
    {
      // Mirrors the outgoing case: the source owner's provider decides the incoming candidates.
      IFilteredCandidateProvider other = edge.SourcePort.Owner.Lookup(typeof(IFilteredCandidateProvider)) as IFilteredCandidateProvider;
      if (other != null)
      {
        return other.GetIncomingCandidates(context, edge);
      }
      return base.GetIncomingCandidates(context);
    }
  }
}
