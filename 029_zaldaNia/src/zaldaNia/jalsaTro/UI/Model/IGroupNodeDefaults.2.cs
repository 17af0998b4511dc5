/*
 * Defaults for group nodes: insets, a size and a minimum size, nested label defaults, and a style
 * that is either stored in Style or produced by CreateStyle, with ShareStyleInstance beside them.
 */
using System.Windows;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    public interface IGroupNodeDefaults
	{
        zaldaNia.Canvas.Geometry.Structs.InsetsD Insets
        {
            get; set;
        }

        /// <summary>
        /// Size and MinimumSize are independent doubles here; the interface does not require Size
        /// to be at least MinimumSize.
        /// </summary>
        double Size
        {
            get; set;
        }

        double MinimumSize
        {
            get; set;
        }

        [zaldaNia.Support.Annotations.NotNull]
        ILabelDefaults Labels
        {
            get; set;
        }

        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.INodeStyle Style
        {
            get; set;
        }

        bool ShareStyleInstance
        {
            get; set;
        }

        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.INodeStyle CreateStyle();
    }
}
