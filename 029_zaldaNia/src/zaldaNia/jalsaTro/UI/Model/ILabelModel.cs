using zaldaNia.Canvas.Geometry;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A model that determines the geometry of labels.
  /// </summary>
  public interface ILabelModel : ILookupSource
  {
    /// <summary>
    /// Gets the geometry of the label for the given parameter.
    /// </summary>
    [NotNull]
    IOrientedAnchor GetGeometry([NotNull] ILabelModelParameter parameter, [NotNull] ILabel label);

    /// <summary>
    /// Creates a parameter for this model.
    /// </summary>
    [NotNull]
    ILabelModelParameter CreateParameter2();

    /// <summary>
    /// Gets a lookup context for the label and parameter.
    /// </summary>
    [NotNull]
    ILookupSource GetContext([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
  }
}
