using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Determines a IPort's position relative to its owner.
  /// </summary>
  /// <remarks>
  /// For each port model there is a corresponding parameter class that specifies
  /// a concrete position.
  /// </remarks>
  /// <seealso cref="IPortLocationModel"/>
  public interface IPortLocationModelParameter : ICloneable
  {
    /// <summary>
    /// Gets the IPortLocationModel instance this parameter belongs to.
    /// </summary>
    /// <value>An instance of <see cref="IPortLocationModel"/>.</value>
    [NotNull]
    IPortLocationModel Model { get; }

    /// <summary>
    /// Indicates whether the model supports a port's owner.
    /// </summary>
    /// <param name="portOwner">The port's owner instance.</param>
    /// <returns><code>true</code> iff this model is compatible to IPort objects
    /// owned by the given owner.</returns>
    bool Supports([NotNull] IPortOwner portOwner);
  }
}
