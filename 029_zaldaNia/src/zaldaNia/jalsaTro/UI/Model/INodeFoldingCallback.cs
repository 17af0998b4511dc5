/*
 * Declares the callback passed to IFoldingSetup for adjusting a folded node's style and bounds and
 * its ports' location and style. Label operations are inherited from ILabelOperations.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface INodeFoldingCallback : ILabelOperations {
    void SetStyle(INodeStyle nodeStyle);
    void SetBounds(RectD bounds);
    void SetPortLocationParameter([NotNull] IPort port, [NotNull] IPortLocationModelParameter locationParameter);
    void SetPortStyle([NotNull] IPort port, [NotNull] IPortStyle portStyle);
  }
}
