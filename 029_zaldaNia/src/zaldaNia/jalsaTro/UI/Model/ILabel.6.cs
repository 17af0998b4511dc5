/*
 * Read-only view of a label: oriented-rectangle layout, style, preferred size, owner, text and
 * model parameter. There are no setters here; IGraph provides SetLabelText, SetLabelPreferredSize
 * and SetLabelModelParameter.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    public interface ILabel : zaldaNia.Canvas.Model.IModelItem
    {
        [NotNull]
        zaldaNia.Canvas.Geometry.IOrientedRectangle Layout
        {
            get;
        }

        [NotNull]
        zaldaNia.jalsaTro.UI.Drawing.ILabelStyle Style
        {
            get;
        }

        SizeD PreferredSize
        {
            get;
        }

        ILabeledItem Owner
        {
            get;
        }

        [NotNull]
        string Text
        {
            get;
        }

        [NotNull]
        ILabelModelParameter LabelModelParameter
        {
            get;
        }
    }
}
