/*
 * Label defaults come in two parts, style and model parameter. Each is either a stored property or
 * the result of a Create method that receives the labeled item, and each has its own
 * Share...Instance flag. AutoAdjustPreferredSize is a separate flag.
 */
using System.Windows;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    public interface ILabelDefaults
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.ILabelStyle Style
        {
            get; set;
        }

        bool AutoAdjustPreferredSize
        {
            get; set;
        }

        bool ShareLabelModelParameterInstance
        {
            get; set;
        }

        bool ShareStyleInstance
        {
            get; set;
        }

        [zaldaNia.Support.Annotations.NotNull]
        ILabelModelParameter LabelModelParameter
        {
            get; set;
        }

        /// <summary>
        /// Receives the owning item as a non-null argument, so the style produced can vary per
        /// owner, unlike the single stored Style.
        /// </summary>
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.jalsaTro.UI.Drawing.ILabelStyle CreateStyle([zaldaNia.Support.Annotations.NotNull] ILabeledItem owner);

        [zaldaNia.Support.Annotations.NotNull]
        ILabelModelParameter CreateLabelModelParameter([zaldaNia.Support.Annotations.NotNull] ILabeledItem owner);
    }
}
