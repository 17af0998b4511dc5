/*
 * Settings for edges: nested port and label defaults, and a style. The style is either the stored
 * Style property or one produced by CreateStyle, and the ShareStyleInstance flag sits alongside
 * both.
 */
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    public interface IEdgeDefaults
    {
        [NotNull]
        IPortDefaults Ports
        {
            get; set;
        }

        [NotNull]
        ILabelDefaults Labels
        {
            get; set;
        }

        [NotNull]
        zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle Style
        {
            get; set;
        }

        [NotNull]
        zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle CreateStyle();

        bool ShareStyleInstance
        {
            get; set;
        }
    }
}
