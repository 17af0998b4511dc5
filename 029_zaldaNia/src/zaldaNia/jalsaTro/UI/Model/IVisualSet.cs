/*
 * Declares a source of five visual templates, each returned by its own parameterless getter, from
 * primary to quinary.
 */
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {

  /// <summary>
  /// Provides a set of visuals.
  /// </summary>
  public interface IVisualSet {

    /// <summary>
    /// Marked NotNull, as are the other four getters, so callers need not check the result.
    /// </summary>
    [NotNull]
    zaldaNia.Canvas.Drawing.IVisualTemplate GetPrimaryVisual();

    [NotNull]
    zaldaNia.Canvas.Drawing.IVisualTemplate GetSecondaryVisual();

    [NotNull]
    zaldaNia.Canvas.Drawing.IVisualTemplate GetTertiaryVisual();

    [NotNull]
    zaldaNia.Canvas.Drawing.IVisualTemplate GetQuaternaryVisual();

    [NotNull]
    zaldaNia.Canvas.Drawing.IVisualTemplate GetQuinaryVisual();
  }
}
