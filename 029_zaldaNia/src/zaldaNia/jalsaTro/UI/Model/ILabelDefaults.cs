using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Defaults for labels.
  /// </summary>
  public interface ILabelDefaults
  {
    /// <summary>
    /// Gets or sets the style.
    /// </summary>
    [NotNull]
    ILabelStyle Style { get; set; }

    /// <summary>
    /// Gets or sets whether the preferred size is adjusted automatically.
    /// </summary>
    bool AutoAdjustPreferredSize { get; set; }

    /// <summary>
    /// Gets or sets whether the model parameter instance is shared.
    /// </summary>
    bool ShareLabelModelParameterInstance { get; set; }

    /// <summary>
    /// Gets or sets whether the style instance is shared.
    /// </summary>
    bool ShareStyleInstance { get; set; }

    /// <summary>
    /// Creates the style for a label of the given owner.
    /// </summary>
    [NotNull]
    ILabelStyle CreateStyle([NotNull] ILabelOwner owner);

    /// <summary>
    /// Gets or sets the model parameter.
    /// </summary>
    [NotNull]
    ILabelModelParameter LabelModelParameter { get; set; }

    /// <summary>
    /// Creates the model parameter for a label of the given owner.
    /// </summary>
    [NotNull]
    ILabelModelParameter CreateLabelModelParameter([NotNull] ILabelOwner owner);
  }
}
