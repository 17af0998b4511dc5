/*
 * Declares editing operations on one dummy edge and inherits label editing from ILabelEditor. It
 * covers bends, style, per-end port location parameters and port styles, and tags for the edge and
 * both end nodes. Each method works on that one edge, so none of them takes the edge as an
 * argument.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
    public interface IDummyEdgeEditor : ILabelEditor {
        [NotNull]
        IBend AddBend(int index, PointD location);

        void SetStyle([NotNull] IEdgeStyle edgeStyle);

        void MoveBend([NotNull] IBend bend, PointD location);

        void Remove([NotNull] IBend bend);

        void ClearBends();

        void SetSourceLocationParameter([NotNull] IPortLocationModelParameter locationParameter);

        void SetTargetLocationParameter([NotNull] IPortLocationModelParameter locationParameter);

        void SetSourcePortStyle([NotNull] IPortStyle portStyle);

        void SetTargetPortStyle([NotNull] IPortStyle portStyle);

        /// <summary>
        /// All three tag setters accept null, and the edge tag and the two node tags are set
        /// independently.
        /// </summary>
        void SetTag([CanBeNull] object newTag);

        void SetSourceNodeTag([CanBeNull] object newTag);

        void SetTargetNodeTag([CanBeNull] object newTag);
    }
}
