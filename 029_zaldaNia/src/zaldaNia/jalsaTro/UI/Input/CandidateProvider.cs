/*
 * Declares port candidates and the providers that list them for the source or target end of an
 * edge. A candidate is tied to a port owner and a location model parameter, and carries a
 * validity. It can be moved to a new point with WithLocation. It yields a port either from
 * GetInstance, which is annotated as possibly null, or from CreateInstance, which is annotated
 * non-null and needs an input mode context. A provider can be queried with only the input mode
 * context, with an edge, or with an IPortCandidate.
 */
namespace zaldaNia.jalsaTro.UI.Input
{
    public interface IPortCandidate
    {
        [zaldaNia.Support.Annotations.CanBeNull]
        object CandidateTag { get; }
        CandidateValidity Validity { get; }

        [zaldaNia.Support.Annotations.NotNull]
        IPortCandidate WithLocation([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext
            inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD location);

        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Model.IPort CreateInstance(
            [zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext inputModeContext);

        [zaldaNia.Support.Annotations.CanBeNull]
        zaldaNia.jalsaTro.UI.Model.IPort GetInstance();

        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Model.IPortLocationModelParameter LocationModelParameter { get; }

        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Model.IPortOwner Owner { get; }
    }

    /// <summary>
    /// Every query comes as a Target and a Source method with the same parameters, in three
    /// overload pairs. All results are annotated non-null, so an implementation reports "no
    /// candidates" with an empty sequence, not null.
    /// </summary>
    public interface IPortCandidateProvider
    {
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<IPortCandidate> GetTargetPortCandidates([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext context, [zaldaNia.Support.Annotations.NotNull] IPortCandidate target);
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<IPortCandidate> GetSourcePortCandidates([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext context, [zaldaNia.Support.Annotations.NotNull] IPortCandidate source);

        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<IPortCandidate> GetTargetPortCandidates([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext context, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IEdge edge);
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<IPortCandidate> GetSourcePortCandidates([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext context, [zaldaNia.Support.Annotations.NotNull] zaldaNia.jalsaTro.UI.Model.IEdge edge);

        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<IPortCandidate> GetTargetPortCandidates([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext context);
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<IPortCandidate> GetSourcePortCandidates([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext context);
    }

    /// <summary>
    /// Has only the context-only pair of IPortCandidateProvider's methods, with the same
    /// signatures. The two interfaces are not linked by inheritance, so a type must implement each
    /// one separately to be usable as both.
    /// </summary>
    public interface ISimplePortCandidateProvider
    {
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<IPortCandidate> GetTargetPortCandidates([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext context);
        [zaldaNia.Support.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<IPortCandidate> GetSourcePortCandidates([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Input.IInputModeContext context);
    }

}
