using System.Reflection;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// Specifies the shape of text wrapping regions.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum TextWrappingShape
{
    /// <summary>
    /// Specifies that the text shall be wrapped around a rectangular area.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Rectangle = ShapeNodeShape.Rectangle,

    /// <summary>
    /// Specifies that the text shall be wrapped around a rectangular area with rounded corners.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    RoundRectangle = ShapeNodeShape.Rectangle + 1,

    /// <summary>
    /// Specifies that the text shall be wrapped around a round area.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Ellipse,

    /// <summary>
    /// Specifies that the text shall be wrapped around a triangular area with its tip on the bottom.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Triangle,

    /// <summary>
    /// Specifies that the text shall be wrapped around a triangular area with its tip on the top.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Triangle2,

    /// <summary>
    /// Specifies that the text shall be wrapped around a parallelogram area skewed to the left.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    ShearedRectangle,

    /// <summary>
    /// Specifies that the text shall be wrapped around a parallelogram area skewed to the right.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    ShearedRectangle2,

    /// <summary>
    /// Specifies that the text shall be wrapped around a trapezoid area with the short side being at the top.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Trapez,

    /// <summary>
    /// Specifies that the text shall be wrapped around a trapezoid area with the short side being at the bottom.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Trapez2,

    /// <summary>
    /// Specifies that the text shall be wrapped around a diamond area.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Diamond,

    /// <summary>
    /// Specifies that the text shall be wrapped around a oct-sided area.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Octagon,

    /// <summary>
    /// Specifies that the text shall be wrapped around a six-sided area longer along the x axis.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Hexagon,

    /// <summary>
    /// Specifies that the text shall be wrapped around a six-sided area longer along the y axis.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Hexagon2,

    /// <summary>
    /// Specifies that the text shall be wrapped around a pill shaped area.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Pill,

    /// <summary>
    /// Specifies that the text shall be wrapped around an area with the shape of the label this text is rendered on.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    LabelShape,
}
