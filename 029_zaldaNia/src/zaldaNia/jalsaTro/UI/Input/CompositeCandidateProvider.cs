/*
 * Holds a fixed sequence of candidate providers and answers each of the six source or target
 * queries by calling every provider with the same arguments. Every method returns a new list. The
 * only shared state is the provider sequence, which is enumerated again on each call.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// Combines multiple <see cref="IConnectionCandidateProvider"/>s into one.
    /// Each query is passed to all registered providers in turn, and the candidates they return are concatenated in that order.
    /// </summary>
    /// <seealso cref="IConnectionCandidateProvider"/>
    public class CompositeCandidateProvider : IConnectionCandidateProvider
    {
        /// <summary>
        /// Stored by reference, not copied, so later changes to a mutable or lazy sequence change
        /// which providers later queries consult.
        /// </summary>
        private IEnumerable<IConnectionCandidateProvider> _providers;

        /// <summary>
        /// A null sequence is accepted here, but every query then throws when its foreach starts.
        /// </summary>
        public CompositeCandidateProvider(IEnumerable<IConnectionCandidateProvider> providers)
        {
            _providers = providers;
        }

        /// <summary>
        /// Calling this with no arguments gives an empty array, so every query then returns an
        /// empty list.
        /// </summary>
        public CompositeCandidateProvider(params IConnectionCandidateProvider[] providers)
        {
            _providers = providers;
        }

        /// <summary>
        /// Example: if the providers return 2 and then 3 candidates, the result holds 5, with the
        /// first provider's 2 first. Duplicates are kept.
        /// </summary>
        public IEnumerable<IPortCandidate> GetTargetCandidates(IInputModeContext context, IPortCandidate target)
        {
            List<IPortCandidate> mappings = new List<IPortCandidate>();
            foreach (var provider in _providers)
            {
                // AddRange throws ArgumentNullException if a provider returns null, which ends the
                // whole query.
                mappings.AddRange(provider.GetTargetCandidates(context, target));
            }
            return mappings;
        }

        public IEnumerable<IPortCandidate> GetSourceCandidates(IInputModeContext context, IPortCandidate source)
        {
            List<IPortCandidate> mappings = new List<IPortCandidate>();
            foreach (var provider in _providers)
            {
                mappings.AddRange(provider.GetSourceCandidates(context, source));
            }
            return mappings;
        }

        /// <summary>
        /// Gathers candidates the same way as the port-based overloads, but passes the edge to each
        /// provider.
        /// </summary>
        public IEnumerable<IPortCandidate> GetTargetCandidates(IInputModeContext context, IEdge edge)
        {
            List<IPortCandidate> mappings = new List<IPortCandidate>();
            foreach (var provider in _providers)
            {
                mappings.AddRange(provider.GetTargetCandidates(context, edge));
            }
            return mappings;
        }

        public IEnumerable<IPortCandidate> GetSourceCandidates(IInputModeContext context, IEdge edge)
        {
            List<IPortCandidate> mappings = new List<IPortCandidate>();
            foreach (var provider in _providers)
            {
                mappings.AddRange(provider.GetSourceCandidates(context, edge));
            }
            return mappings;
        }

        /// <summary>
        /// This context-only overload follows the same provider order.
        /// </summary>
        public IEnumerable<IPortCandidate> GetTargetCandidates(IInputModeContext context)
        {
            List<IPortCandidate> mappings = new List<IPortCandidate>();
            foreach (var provider in _providers)
            {
                mappings.AddRange(provider.GetTargetCandidates(context));
            }
            return mappings;
        }

        public IEnumerable<IPortCandidate> GetSourceCandidates(IInputModeContext context)
        {
            List<IPortCandidate> mappings = new List<IPortCandidate>();
            foreach (var provider in _providers)
            {
                mappings.AddRange(provider.GetSourceCandidates(context));
            }
            return mappings;
        }
    }
}
