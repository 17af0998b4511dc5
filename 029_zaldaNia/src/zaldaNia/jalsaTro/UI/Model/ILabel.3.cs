using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Defaults for newly created labels.
  /// </summary>
  public interface ILabelDefaults
  {
    [NotNull]
    ILabelStyle Style { get; set; }

    /// <summary>
    /// When true, the preferred size follows the label's content instead of staying fixed.
    /// </summary>
    bool AutoAdjustPreferredSize { get; set; }

    /// <summary>
    /// When true, new labels share the LabelModelParameter instance instead of receiving their own
    /// copy.
    /// </summary>
    bool ShareLabelModelParameterInstance { get; set; }

    bool ShareStyleInstance { get; set; }

    /// <summary>
    /// Creates the style for a label of the given owner, respecting ShareStyleInstance.
    /// </summary>
    [NotNull]
    ILabelStyle CreateStyle([NotNull] ILabelOwner owner);

    [NotNull]
    ILabelModelParameter LabelModelParameter { get; set; }

    /// <summary>
    /// Creates the placement parameter for a new label of the owner, respecting
    /// ShareLabelModelParameterInstance.
    /// </summary>
    [NotNull]
    ILabelModelParameter CreateLabelModelParameter([NotNull] ILabelOwner owner);
  }

  /// <summary>
  /// Receives the previous text; the new text can be read from the label.
  /// </summary>
  public delegate void LabelTextChangedHandler(ILabel label, string oldText);

  /// <summary>
  /// Provides descriptors for label model parameters.
  /// </summary>
  public interface ILabelDescriptorProvider
  {
    /// <summary>
    /// Returns null when there is no descriptor for the parameter.
    /// </summary>
    [CanBeNull]
    ILabelDescriptor GetDescriptor([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
  }

  /// <summary>
  /// Provides the parameters of a label model that can be used for a label.
  /// </summary>
  public interface ILabelParameterProvider
  {
    /// <summary>
    /// Lists the candidate placements of the model for this label; the result can be empty.
    /// </summary>
    [NotNull]
    IEnumerable<ILabelModelParameter> GetParameters([NotNull] ILabel label, [NotNull] ILabelModel model);
  }
}
