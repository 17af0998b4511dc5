using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// A candidate for a port that may already exist or that can be created.
  /// </summary>
  public interface IPortCandidate
  {
    /// <summary>
    /// Gets the tag of this candidate.
    /// </summary>
    [CanBeNull]
    object CandidateTag { get; }

    /// <summary>
    /// Gets the validity of this candidate.
    /// </summary>
    ValidityState Validity { get; }

    /// <summary>
    /// Gets the candidate for the given location.
    /// </summary>
    [NotNull]
    IPortCandidate GetCandidateAt([NotNull] IInputModeContext inputModeContext, PointD location);

    /// <summary>
    /// Gets the location model parameter of the port.
    /// </summary>
    [NotNull]
    IPortLocationModelParameter LocationModelParameter { get; }

    /// <summary>
    /// Gets the owner of the port.
    /// </summary>
    [NotNull]
    IPortOwner Owner { get; }

    /// <summary>
    /// Gets the existing port this candidate stands for, if any.
    /// </summary>
    [CanBeNull]
    IPort GetInstance();

    /// <summary>
    /// Creates the port this candidate stands for.
    /// </summary>
    [NotNull]
    IPort CreateInstance([NotNull] IInputModeContext inputModeContext);
  }
}
