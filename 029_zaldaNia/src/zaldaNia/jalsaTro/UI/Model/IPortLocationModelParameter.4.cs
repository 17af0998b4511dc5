/*
 * Declares a cloneable port location parameter that names its model and tests support for an
 * owner.
 */
using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
    public interface IPortLocationModelParameter : ICloneable {
        [NotNull]
        IPortLocationModel Model { get; }

        bool Supports([NotNull] IPortOwner portOwner);
    }
}
