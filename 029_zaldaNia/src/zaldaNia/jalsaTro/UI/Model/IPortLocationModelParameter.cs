using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Represents a parameter for a <see cref="IPortLocationModel"/>.
    /// </summary>
    public interface IPortLocationModelParameter : ICloneable
    {
        /// <summary>
        /// Gets the model, this parameter is valid for.
        /// </summary>
        /// <value>The model.</value>
        [NotNull]
        IPortLocationModel Model { get; }

        /// <summary>
        /// Determines whether this instance can be associated to the given portOwner.
        /// </summary>
        /// <param name="portOwner">The port owner.</param>
        /// <returns>
        ///   <see langword="true"/> if this instance can be associated to the given port owner; otherwise, <see langword="false"/>.
        /// </returns>
        bool Supports([NotNull] IPortOwner portOwner);
    }
}
