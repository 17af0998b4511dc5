using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Determines the port candidates that can be connected relative to a given candidate or edge.
  /// </summary>
  public interface IConnectionCandidateProvider
  {
    /// <summary>
    /// Determines the target candidates that can be connected relative to a given candidate.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <param name="target">The candidate where the connection starts.</param>
    /// <returns>An enumerable over port candidates.</returns>
    [NotNull]
    IEnumerable<IPortCandidate> GetTargetCandidates([NotNull] IInputModeContext context, [NotNull] IPortCandidate target);

    /// <summary>
    /// Determines the source candidates that can be connected relative to a given candidate.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <param name="source">The candidate where the connection starts.</param>
    /// <returns>An enumerable over port candidates.</returns>
    [NotNull]
    IEnumerable<IPortCandidate> GetSourceCandidates([NotNull] IInputModeContext context, [NotNull] IPortCandidate source);

    /// <summary>
    /// Determines the target candidates that can be connected relative to a given edge.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <param name="edge">The edge.</param>
    /// <returns>An enumerable over port candidates.</returns>
    [NotNull]
    IEnumerable<IPortCandidate> GetTargetCandidates([NotNull] IInputModeContext context, [NotNull] IEdge edge);

    /// <summary>
    /// Determines the source candidates that can be connected relative to a given edge.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <param name="edge">The edge.</param>
    /// <returns>An enumerable over port candidates.</returns>
    [NotNull]
    IEnumerable<IPortCandidate> GetSourceCandidates([NotNull] IInputModeContext context, [NotNull] IEdge edge);

    /// <summary>
    /// Determines all target candidates.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <returns>An enumerable over port candidates.</returns>
    [NotNull]
    IEnumerable<IPortCandidate> GetTargetCandidates([NotNull] IInputModeContext context);

    /// <summary>
    /// Determines all source candidates.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <returns>An enumerable over port candidates.</returns>
    [NotNull]
    IEnumerable<IPortCandidate> GetSourceCandidates([NotNull] IInputModeContext context);
  }
}
