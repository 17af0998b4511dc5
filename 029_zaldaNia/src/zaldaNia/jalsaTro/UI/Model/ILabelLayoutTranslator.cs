/*
 * Turns a label model parameter and a label into an oriented-rectangle layout, creates a default
 * parameter, and gives a lookup context for a label and parameter pair.
 */
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    public interface ILabelLayoutTranslator : ILookupable
    {
        [NotNull]
        zaldaNia.Canvas.Geometry.IOrientedRectangle GetLabelLayout([NotNull] ILabelModelParameter parameter, [NotNull] ILabel label);

        [NotNull]
        ILabelModelParameter CreateDefaultParameter();

        [NotNull]
        ILookupable GetContext([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
    }
}
