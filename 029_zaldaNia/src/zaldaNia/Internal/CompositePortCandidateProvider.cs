/*
 * Merges the port candidates of several providers into one list for each of the four queries.
 * Every method walks the providers in their enumeration order, calls the same query on each with
 * the same arguments and appends the results. Duplicates are therefore kept, and the result order
 * follows the providers.
 */
using System.Collections.Generic;

namespace zaldaNia.Internal
{
  /**
   * Combines the candidates of several providers.
   */
  internal class CompositePortCandidateProvider : IPortCandidateProvider
  {
    /// <summary>
    /// The collection is held as passed in, not copied, so each query enumerates it again and sees
    /// any later changes to it.
    /// </summary>
    private IEnumerable<IPortCandidateProvider> providers;

    public CompositePortCandidateProvider(IEnumerable<IPortCandidateProvider> providers)
    {
      this.providers = providers;
    }

    /// <summary>
    /// The params form stores the array itself. With no arguments the array is empty and every
    /// query returns an empty list.
    /// </summary>
    public CompositePortCandidateProvider(params IPortCandidateProvider[] providers)
    {
      this.providers = providers;
    }

    public IEnumerable<IPortCandidate> GetSourcePortCandidates(IInputModeContext context, IPortCandidate target)
    {
      // A new list is built on each call; a provider that returns null would make AddRange throw.
      List<IPortCandidate> allCandidates = new List<IPortCandidate>();
      foreach(IPortCandidateProvider f in providers) {
        allCandidates.AddRange(f.GetSourcePortCandidates(context, target));
      }
      return allCandidates;
    }

    public IEnumerable<IPortCandidate> GetTargetPortCandidates(IInputModeContext context, IPortCandidate source)
    {
      // Same gathering as above, asking each provider for target candidates for the given source.
      List<IPortCandidate> allCandidates = new List<IPortCandidate>();
      foreach(IPortCandidateProvider f in providers) {
        allCandidates.AddRange(f.GetTargetPortCandidates(context, source));
      }
      return allCandidates;
    }

    /// <summary>
    /// The overloads without a candidate argument forward just the context to every provider.
    /// </summary>
    public IEnumerable<IPortCandidate> GetSourcePortCandidates(IInputModeContext context)
    {
      List<IPortCandidate> allCandidates = new List<IPortCandidate>();
      foreach(IPortCandidateProvider f in providers) {
        allCandidates.AddRange(f.GetSourcePortCandidates(context));
      }

      return allCandidates;
    }

    public IEnumerable<IPortCandidate> GetTargetPortCandidates(IInputModeContext context)
    {
      List<IPortCandidate> allCandidates = new List<IPortCandidate>();
      foreach(IPortCandidateProvider f in providers) {
        allCandidates.AddRange(f.GetTargetPortCandidates(context));
      }

      return allCandidates;
    }
  }
}
