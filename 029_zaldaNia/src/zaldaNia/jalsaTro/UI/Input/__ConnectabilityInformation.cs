/*
 * Supplies port-candidate sources for edge creation: a filter that accepts only valid candidates
 * owned by one node, a provider that answers every query with nothing, and a provider that merges
 * the answers of several others. The composite asks its providers in their stored order and
 * appends each answer to a new list. Callers therefore get candidates grouped by provider, with
 * duplicates kept.
 */
namespace zaldaNia.jalsaTro.UI.Input
{
  using System.Collections.Generic;
  using zaldaNia.Canvas;
  using zaldaNia.Canvas.Input;
  using zaldaNia.jalsaTro.UI.Model;


  public partial class EdgeCreationInputMode : StateMachineInputMode
  {

    private sealed class NodeOwnerFilter
    {
      /// <summary>
      /// Must be assigned before Matches is called; while it is null, Matches accepts valid
      /// candidates whose Owner is also null.
      /// </summary>
      public INode Node;
      public NodeOwnerFilter()
      {
      }

      public bool Matches(IPortCandidate candidate)
      {
        // Owner is compared by reference, so only this exact node instance matches; a candidate
        // owned by that node is still rejected unless its validity is Valid.
        return System.Object.ReferenceEquals(candidate.Owner, Node) && candidate.Validity == CandidateValidity.Valid;
      }

    }
  }


  /// <summary>
  /// A <see cref="IFilteredCandidateProvider"/> that <em>never</em> provides candidates.
  /// </summary>
  public class EmptyCandidateProvider : IFilteredCandidateProvider
  {
    /// <summary>
    /// One read-only empty list is shared by every query, so no call allocates and no caller can
    /// add to the result.
    /// </summary>
    private readonly IEnumerable<IPortCandidate> emptyEnumeration = new List<IPortCandidate>().AsReadOnly();
    /// <summary>
    /// Shared instance; the query methods are virtual, so a subclass can answer some queries while
    /// the rest stay empty.
    /// </summary>
    public static readonly IFilteredCandidateProvider Instance = new EmptyCandidateProvider();

    public virtual IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context, IPortCandidate target)
    {
      return emptyEnumeration;
    }

    public virtual IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context, IPortCandidate source)
    {
      return emptyEnumeration;
    }

    public virtual IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context, IEdge edge)
    {
      return emptyEnumeration;
    }

    public virtual IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context, IEdge edge)
    {
      return emptyEnumeration;
    }

    public virtual IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context)
    {
      return emptyEnumeration;
    }

    public virtual IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context)
    {
      return emptyEnumeration;
    }
  }


  /// <summary>
  /// A <see cref="IFilteredCandidateProvider"/> that combines the output of multiple distinct candidate providers.
  /// </summary>
  public class CompositeCandidateProvider : IFilteredCandidateProvider
  {
    /// <summary>
    /// Holds the reference it was given, not a copy, and enumerates it again on each query, so
    /// later changes to that collection show up in results.
    /// </summary>
    private IEnumerable<IFilteredCandidateProvider> providerCollection;

    /// <param name="providers">some candidate provider instances</param>
    public CompositeCandidateProvider(IEnumerable<IFilteredCandidateProvider> providers)
    {
      this.providerCollection = providers;
    }

    /// <param name="providers">some candidate provider instances</param>
    public CompositeCandidateProvider(params IFilteredCandidateProvider[] providers)
    {
      this.providerCollection = providers;
    }

    public IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context, IPortCandidate target)
    {
      // For example, providers A returning [a1, a2] and B returning [b1] give [a1, a2, b1]; with
      // no providers the result is an empty list.
      var fullEnum = new List<IPortCandidate>();
      foreach (var provider in providerCollection)
      {
        fullEnum.AddRange(provider.GetIncomingCandidates(context, target));
      }
      return fullEnum;
    }

    public IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context, IPortCandidate source)
    {
      var fullEnum = new List<IPortCandidate>();
      foreach (var provider in providerCollection)
      {
        fullEnum.AddRange(provider.GetOutgoingCandidates(context, source));
      }
      return fullEnum;
    }

    /// <summary>
    /// Same merge as the candidate-based queries, but each provider is asked about the given edge.
    /// </summary>
    public IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context, IEdge edge)
    {
      var fullEnum = new List<IPortCandidate>();
      foreach (var provider in providerCollection)
      {
        fullEnum.AddRange(provider.GetIncomingCandidates(context, edge));
      }
      return fullEnum;
    }

    public IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context, IEdge edge)
    {
      var fullEnum = new List<IPortCandidate>();
      foreach (var provider in providerCollection)
      {
        fullEnum.AddRange(provider.GetOutgoingCandidates(context, edge));
      }
      return fullEnum;
    }

    /// <summary>
    /// Context-only form: each provider decides its candidates from the context alone, and all
    /// answers are concatenated in provider order.
    /// </summary>
    public IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context)
    {
      var fullEnum = new List<IPortCandidate>();
      foreach (var provider in providerCollection)
      {
        fullEnum.AddRange(provider.GetIncomingCandidates(context));
      }
      return fullEnum;
    }

    public IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context)
    {
      var fullEnum = new List<IPortCandidate>();
      foreach (var provider in providerCollection)
      {
        fullEnum.AddRange(provider.GetOutgoingCandidates(context));
      }
      return fullEnum;
    }
  }

}
