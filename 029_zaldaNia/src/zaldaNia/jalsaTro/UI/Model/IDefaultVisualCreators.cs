/*
 * Declares five factories, one each for node, edge, label, port and bend, each returning a
 * non-null IHitTestable.
 */
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
    public interface IDefaultVisualCreators {
        [NotNull]
        IHitTestable CreateNodeVisualCreator();

        [NotNull]
        IHitTestable CreateEdgeVisualCreator();

        [NotNull]
        IHitTestable CreateLabelVisualCreator();

        [NotNull]
        IHitTestable CreatePortVisualCreator();

        [NotNull]
        IHitTestable CreateBendVisualCreator();
    }
}
