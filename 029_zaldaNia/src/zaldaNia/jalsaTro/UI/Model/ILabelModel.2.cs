using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Represents a strategy for dynamic label placement.
  /// </summary>
  /// <remarks>
  /// For each model the supported label placements are implemented as parameters that are used to
  /// calculate the actual geometry of the label.
  /// </remarks>
  /// <seealso cref="ILabelModelParameter">Interface ILabelModelParameter</seealso>
  public interface ILabelModel : ITypeLookup
  {
    /// <summary>
    /// Calculates the geometry of the given label for the given parameter.
    /// </summary>
    /// <param name="parameter">The parameter to use.</param>
    /// <param name="label">The label.</param>
    /// <returns>The geometry of the label.</returns>
    [NotNull]
    IAnchoredBoundsReader GetLabelLayout([NotNull] ILabelModelParameter parameter, [NotNull] ILabel label);

    /// <summary>
    /// Creates a default parameter for this model.
    /// </summary>
    /// <returns>A parameter of this model.</returns>
    [NotNull]
    ILabelModelParameter CreateDefaultParameter();

    /// <summary>
    /// Provides a lookup context for the given label and parameter.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="parameter">The parameter.</param>
    /// <returns>A context lookup.</returns>
    [NotNull]
    ITypeLookup GetContext([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
  }
}
