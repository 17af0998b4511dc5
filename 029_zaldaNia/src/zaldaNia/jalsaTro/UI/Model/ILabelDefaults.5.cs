using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Support;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Configuration object for new <see cref="ILabel"/> instances.
  /// </summary>
  /// <seealso cref="ILabel"/>
  /// <seealso cref="ILabelOwner"/>
  /// <seealso cref="ILabelOwner.Labels"/>
  public interface ILabelDefaults
  {

    
    /// <summary>
    /// Gets/Sets the style that is used for labels that are newly created with this label configuration.
    /// </summary>
    /// <value>The new style for this label.</value>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.ILabelStyle Style { get; set; }

    /// <summary>
    /// Gets/Sets a flag that indicates whethere this label should automatically adjust its preferred size
    /// to the size of its content.
    /// </summary>
    /// <value>The new value.</value>
    /// <seealso cref="ILabel"/>
    bool AutoAdjustPreferredSize { get; set; }

    /// <summary>
    /// Gets/Sets whether the label model parameter instance is shared by all new labels created with this configuration,
    /// unless explicitly specified otherwise.
    /// </summary>
    /// <value>The new value.</value>
    /// <seealso cref="LabelModelParameter"/>
    bool ShareLabelModelParameterInstance { get; set; }

    /// <summary>
    /// Gets/Sets whether the style is shared by all new labels created with this configuration, unless explicitly specified otherwise.
    /// </summary>
    /// <value>The new value.</value>
    /// <seealso cref="Style"/>
    bool ShareStyleInstance { get; set; }

    /// <summary>
    /// Creates the style for a new label of the given owner.
    /// </summary>
    /// <seealso cref="Style"/>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.ILabelStyle CreateLabelStyle([NotNull] ILabelOwner owner);

    /// <summary>
    /// Gets/Sets the label model parameter that is used for labels that are newly created with this
    /// configuration.
    /// </summary>
    /// <value>The new parameter that should be used.</value>
    [NotNull]
    ILabelModelParameter LabelModelParameter { get; set; }

    /// <summary>
    /// Creates the label model parameter for a new label of the given owner.
    /// </summary>
    /// <seealso cref="LabelModelParameter"/>
    [NotNull]
    ILabelModelParameter CreateLabelModelParameter([NotNull] ILabelOwner owner);
  }
}
