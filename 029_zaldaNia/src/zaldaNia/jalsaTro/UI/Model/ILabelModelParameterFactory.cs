/*
 * Declares one factory that builds a label model parameter from a label, a model and a layout.
 */
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
    public interface ILabelModelParameterFactory {

        [NotNull]
        ILabelModelParameter CreateLabelModelParameter([NotNull] ILabel label, [NotNull] ILabelModel model, [NotNull] IOrientedSize labelLayout);
    }
}
