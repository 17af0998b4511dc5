using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Finds the label model parameter that best approximates a given label geometry.
  /// </summary>
  public interface ILabelParameterLocator
  {
    /// <summary>
    /// Finds a parameter of the given model that determines a geometry as close as possible
    /// to the given geometry.
    /// </summary>
    /// <param name="label">The label to query for a suitable parameter.</param>
    /// <param name="model">The model to find a parameter of.</param>
    /// <param name="labelLayout">The geometry which the returned parameter should approximate.</param>
    /// <returns>A parameter of the model.</returns>
    [NotNull]
    ILabelModelParameter FindParameter([NotNull] ILabel label, [NotNull] ILabelModel model, [NotNull] IAnchoredBoundsReader labelLayout);
  }
}
