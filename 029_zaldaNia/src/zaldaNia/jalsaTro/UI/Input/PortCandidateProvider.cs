using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Provides the ports of a port owner as candidates for the source or target
  /// of an interactively created or changed <see cref="IEdge"/>.
  /// </summary>
  public class PortCandidateProvider : IFilteredCandidateProvider
  {
    /// <summary>
    /// The owner whose ports are provided as candidates.
    /// </summary>
    protected readonly IPortOwner portOwner;

    /// <summary>
    /// Creates a new instance for the given parameter.
    /// </summary>
    /// <param name="portOwner">The owner whose ports are provided as candidates.</param>
    public PortCandidateProvider(IPortOwner portOwner)
    {
      // The owner is held by reference, so candidates reflect its ports at query time and not at
      // construction.
      this.portOwner = portOwner;
    }

    /// <summary>
    /// Returns the candidates for the incoming end of an edge whose other end is the supplied candidate.
    /// </summary>
    /// <param name="target">The candidate at the other end.</param>
    /// <param name="context">The context.</param>
    /// <returns>The candidates provided by <see cref="GetCandidates"/>.</returns>
    public virtual IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context, IPortCandidate target)
    {
      // The other end's candidate is ignored; every query variant returns the same full list.
      return GetCandidates(context);
    }

    /// <summary>
    /// This method is called to retrieve the candidates for all queries.
    /// </summary>
    /// <returns>By default this method returns a candidate for each port of this instance's port owner.</returns>
    [NotNull]
    protected virtual IList<IPortCandidate> GetCandidates([NotNull] IInputModeContext context)
    {
      // A new list of new candidates is built on each call, so callers may keep or change it
      // without affecting later queries; an owner with no ports gives an empty list.
      var result = new List<IPortCandidate>();
      foreach (IPort p in portOwner.Ports)
      {
        // One candidate per port, in port order; subclasses change this through CreateCandidate.
        result.Add(CreateCandidate(p));
      }
      return result;
    }

    /// <summary>
    /// Creates a new <see cref="PortCandidate"/>
    /// for the supplied <paramref name="port"/>.
    /// </summary>
    /// <param name="port">The port to return a port candidate for.</param>
    /// <returns>The new <see cref="PortCandidate"/>.</returns>
    protected virtual PortCandidate CreateCandidate(IPort port)
    {
      return new PortCandidate(port);
    }

    /// <summary>
    /// Returns the candidates for the outgoing end of an edge whose other end is the supplied candidate.
    /// </summary>
    /// <param name="source">The candidate at the other end.</param>
    /// <param name="context">The context.</param>
    /// <returns>The candidates provided by <see cref="GetCandidates"/>.</returns>
    public virtual IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context, IPortCandidate source)
    {
      // The other end's candidate is ignored here as well.
      return GetCandidates(context);
    }

    /// <summary>
    /// Returns the candidates for the incoming end of the given <paramref name="edge"/>.
    /// </summary>
    /// <param name="edge">The edge at which to retrieve port candidates.</param>
    /// <param name="context">The context.</param>
    /// <returns>The candidates provided by <see cref="GetCandidates"/>.</returns>
    public virtual IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context, IEdge edge)
    {
      // The edge is not consulted by default; subclasses may use it to filter the candidates.
      return GetCandidates(context);
    }

    /// <summary>
    /// Returns the candidates for the outgoing end of the given <paramref name="edge"/>.
    /// </summary>
    /// <param name="edge">The edge at which to retrieve port candidates.</param>
    /// <param name="context">The context.</param>
    /// <returns>The candidates provided by <see cref="GetCandidates"/>.</returns>
    public virtual IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context, IEdge edge)
    {
      return GetCandidates(context);
    }

    /// <summary>
    /// This method is called to retrieve port candidates for a context
    /// where there is no fixed source and target port.
    /// </summary>
    /// <returns>The candidates provided by <see cref="GetCandidates"/>.</returns>
    public virtual IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context)
    {
      return GetCandidates(context);
    }

    /// <summary>
    /// This method is called to retrieve port candidates for a context
    /// where there is no fixed source and target port.
    /// </summary>
    /// <returns>The candidates provided by <see cref="GetCandidates"/>.</returns>
    public virtual IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context)
    {
      return GetCandidates(context);
    }
  }
}
