/*
 * Declares a cloneable label placement parameter that names its model and tests support for a
 * label.
 */
using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
    public interface ILabelModelParameter : ICloneable {        
        [NotNull] 
        ILabelModel Model { get; }

        bool Supports([NotNull] ILabel label);
    }
}
