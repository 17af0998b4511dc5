/*
 * Builds a non-null label model parameter for a label and a model from an oriented anchor layout.
 */
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface ILabelParameterFactory {

    [NotNull]
    ILabelModelParameter CreateLabelParameter([NotNull] ILabel label, [NotNull]ILabelModel model, 
        [NotNull] IOrientedAnchor labelLayout);
  }
}
