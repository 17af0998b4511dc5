/*
 * Declares port defaults: a style, a location parameter, sharing flags, an auto-cleanup flag and
 * per-owner lookups.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
    public interface IPortDefaults {
        [NotNull]
        IPortStyle Style { get; set; }

        bool AutoCleanup { get; set; }

        bool ShareStyleInstance { get; set; }

        [NotNull]
        IPortStyle GetStyleFor([NotNull] IPortOwner owner);

        [NotNull]
        IPortLocationModelParameter LocationModelParameter { get; set; }

        bool ShareLocationModelParameterInstance { get; set; }

        /// <summary>
        /// Returns a non-null location parameter for the given owner, unlike the owner-independent
        /// property.
        /// </summary>
        [NotNull]
        IPortLocationModelParameter GetLocationModelParameterFor([NotNull] IPortOwner owner);
    }
}
