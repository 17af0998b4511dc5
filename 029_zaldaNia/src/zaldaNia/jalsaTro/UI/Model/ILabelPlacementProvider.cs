using System.Diagnostics.CodeAnalysis;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Labels;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Support;
using zaldaNia.Canvas.Geometry.Ports;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Implementations of this interface provide the placement scores of label model parameters.
  /// </summary>
  public interface ILabelPlacementProvider {

    /// <summary>
    /// Retrieves the placement score of the given label at the given parameter.
    /// </summary>
    /// <returns>The score or <see langword="null"/>.</returns>
    [CanBeNull]
    ILabelPlacementScore GetDescriptor([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
  }

}
