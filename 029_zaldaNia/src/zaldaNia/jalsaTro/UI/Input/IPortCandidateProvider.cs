using System.Collections.Generic;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Implementations of the interface create candidates for port placement
  /// on an <see cref="IEdge"/> or <see cref="INode"/>
  /// </summary>
  public interface IPortCandidateProvider
  {
    // Edges can be created either from a source port candidate or from a source node candidate
    [NotNull]
    IEnumerable<IPortCandidate> GetTargetCandidates(
        [NotNull] IInputModeContext context, [NotNull] IPortCandidate target);
    /// <summary>
    /// Returns the source-side counterparts of the given candidate. The result is never null; when
    /// there is nothing to offer, return an empty enumeration.
    /// </summary>
    [NotNull]
    IEnumerable<IPortCandidate> GetSourceCandidates(
        [NotNull] IInputModeContext context, [NotNull] IPortCandidate source);

    // Port candidates on edges are used locating real ports on edges
    [NotNull]
    IEnumerable<IPortCandidate> GetTargetEdgeCandidates(
        [NotNull] IInputModeContext context, [NotNull] IEdge edge);
    /// <summary>
    /// Source-side counterpart of the edge query above. The edge serves as the port owner. The
    /// result is never null, even when the edge offers no candidates.
    /// </summary>
    [NotNull]
    IEnumerable<IPortCandidate> GetSourceEdgeCandidates(
        [NotNull] IInputModeContext context, [NotNull] IEdge edge);

    // Normal "top-level" port candidates (all candidates that are created interactively
    // when the user hovers over a node are created by this call.
    [NotNull]
    IEnumerable<IPortCandidate> GetAllTargetCandidates([NotNull] IInputModeContext context);

    /// <summary>
    /// Provides all source port candidates.
    /// </summary>
    /// <param name="context">The context in which the enumeration will happen.</param>
    /// <returns>
    /// An enumeration of the source port candidates.
    /// </returns>
    [NotNull]
    IEnumerable<IPortCandidate> GetAllSourceCandidates([NotNull] IInputModeContext context);
  }
}
