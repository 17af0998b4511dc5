/*
 * Two query interfaces. The first yields port candidates for either end of an edge, based on the
 * opposite candidate, an existing edge, or only the context. The second finds bends at a point or
 * inside a box.
 */
using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
	public interface IPortCandidateProvider2
	{
		/// <summary>
		/// The three overload pairs differ only in what is already known about the other end.
		/// </summary>
		[NotNull]
		IEnumerable<IPortCandidate> GetSourcePortCandidates([NotNull] IInputModeContext context, [NotNull] IPortCandidate target);
		[NotNull]
		IEnumerable<IPortCandidate> GetTargetPortCandidates([NotNull] IInputModeContext context, [NotNull] IPortCandidate source);

		[NotNull]
		IEnumerable<IPortCandidate> GetSourcePortCandidates([NotNull] IInputModeContext context, [NotNull] IEdge edge);
		[NotNull]
		IEnumerable<IPortCandidate> GetTargetPortCandidates([NotNull] IInputModeContext context, [NotNull] IEdge edge);

		[NotNull]
		IEnumerable<IPortCandidate> GetSourcePortCandidates([NotNull] IInputModeContext context);
		[NotNull]
		IEnumerable<IPortCandidate> GetTargetPortCandidates([NotNull] IInputModeContext context);
	}

	public interface IBendFinder
	{
		/// <summary>
		/// May return null when no bend lies at the location.
		/// </summary>
		[CanBeNull]
		IBend GetBendAt(PointD location, [NotNull] ICanvasContext ctx);

		/// <summary>
		/// Annotated non-null, so no hits should come back as an empty sequence.
		/// </summary>
		[NotNull]
		IEnumerable<IBend> GetBendsInBox(RectD box, [NotNull] ICanvasContext ctx);
	}
}
