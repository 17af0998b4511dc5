/*
 * Declares label defaults: a style, a label model parameter, flags for sharing instances and
 * adjusting size, and per-owner lookups.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
    public interface ILabelDefaults {
        [NotNull]
        ILabelStyle Style { get; set; }

        bool AutoAdjustPreferredSize { get; set; }

        bool ShareLabelModelParameterInstance { get; set; }

        bool ShareStyleInstance { get; set; }

        /// <summary>
        /// Returns a non-null style for one owner, unlike the owner-independent Style property.
        /// </summary>
        [NotNull]
        ILabelStyle GetStyleFor([NotNull] ILabelOwner owner);

        [NotNull]
        ILabelModelParameter LabelModelParameter { get; set;}

        [NotNull]
        ILabelModelParameter GetLabelModelParameterFor([NotNull] ILabelOwner owner);

    }
}
