using System;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Represents a label placement of a <see cref="ILabelModel"/>.
  /// </summary>
  /// <seealso cref="ILabelModel">Interface ILabelModel</seealso>
  public interface ILabelModelParameter : ICloneable
  {
    /// <summary>
    /// Returns this parameter's managing label model.
    /// </summary>
    /// <value>The managing label model.</value>
    [NotNull]
    ILabelModel Model { get; }


    /// <summary>
    /// Indicates whether this parameter supports the given label.
    /// </summary>
    /// <param name="label">The label to consider</param>
    /// <returns>True if this parameter can be used to determine the layout of the given label.</returns>
    bool Supports([NotNull] ILabel label);
  }

  /// <summary>
  /// Places a port relative to its owner through a model parameter. The port's location comes from
  /// the model and parameter, so moving the owner moves the port.
  /// </summary>
  public interface IPortLocationModel : ILookupSource
  {
    /// <summary>
    /// Computes the absolute location of the port for the given parameter.
    /// </summary>
    PointD GetLocation([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);

    /// <summary>
    /// Creates a parameter of this model that approximates the given location for the owner. The
    /// returned parameter's model is this instance.
    /// </summary>
    [NotNull]
    IPortLocationModelParameter CreateParameter([NotNull] IPortOwner portOwner, PointD location);

    /// <summary>
    /// Provides a lookup context for the given port and parameter.
    /// </summary>
    [NotNull]
    ILookupSource GetContext([NotNull] IPort port, [NotNull] IPortLocationModelParameter parameter);
  }

  /// <summary>
  /// Flags for the directions of edges.
  /// </summary>
  [Flags]
  public enum EdgeDirections
  {
    /// <summary>
    /// Flag for no direction.
    /// </summary>
    None = 0x0,

    /// <summary>
    /// Flag for incoming edges.
    /// </summary>
    Incoming = 0x1,

    /// <summary>
    /// Flag for outgoing edges.
    /// </summary>
    Outgoing = 0x2,
    /// <summary>
    /// Combines both flags, so a test with HasFlag(Incoming) or HasFlag(Outgoing) succeeds for All.
    /// </summary>
    All = Incoming | Outgoing
  }
}
