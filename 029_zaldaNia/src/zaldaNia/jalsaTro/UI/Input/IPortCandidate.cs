using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// Interface for port candidates.
    /// </summary>
    public interface IPortCandidate
    {
        /// <summary>
        /// Gets the candidate tag.
        /// </summary>
        /// <value>The candidate tag.</value>
        [zaldaNia.Support.Annotations.CanBeNull]
        object CandidateTag { get; }

        /// <summary>
        /// Gets the validity of this instance.
        /// </summary>
        /// <value>The validity of this candidate.</value>
        CandidateValidity Validity { get; }

        /// <summary>
        /// Determines an updated candidate for the specified context and location.
        /// </summary>
        /// <param name="inputModeContext">The context.</param>
        /// <param name="location">The location information.</param>
        /// <returns>A <see cref="IPortCandidate"/> instance.</returns>
        [NotNull]
        IPortCandidate WithLocation([NotNull] zaldaNia.Canvas.Input.IInputModeContext inputModeContext, PointD location);

        /// <summary>
        /// Gets the suggested model parameter for this candidate.
        /// </summary>
        /// <value>The suggested model parameter.</value>
        [NotNull]
        IPortLocationModelParameter LocationModelParameter { get; }

        /// <summary>
        /// Gets the owner of the candidate.
        /// </summary>
        /// <value>The owner.</value>
        [NotNull]
        IPortOwner Owner { get; }

        /// <summary>
        /// Gets an existing port for this candidate.
        /// </summary>
        [CanBeNull]
        IPort GetInstance();

        /// <summary>
        /// Creates a port for this candidate.
        /// </summary>
        [NotNull]
        zaldaNia.jalsaTro.UI.Model.IPort CreateInstance([NotNull] zaldaNia.Canvas.Input.IInputModeContext inputModeContext);
    }
}
