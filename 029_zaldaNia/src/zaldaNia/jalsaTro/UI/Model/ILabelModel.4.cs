using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {

  /// <summary>
  /// A model that describes where labels can be placed.
  /// </summary>
  public interface ILabelModel : zaldaNia.Support.ILookup {

    /// <summary>
    /// Gets the geometry of the given label at the given parameter.
    /// </summary>
    [NotNull]
    zaldaNia.Canvas.Geometry.IOrientedRectangle GetGeometry([NotNull] ILabelModelParameter parameter, [NotNull] ILabel label);

    /// <summary>
    /// Creates the default parameter of this model.
    /// </summary>
    [NotNull]
    ILabelModelParameter CreateDefaultParameter();

    /// <summary>
    /// Gets the context for the given label and parameter.
    /// </summary>
    [NotNull]
    zaldaNia.Support.ILookup GetContext([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
  }
}
