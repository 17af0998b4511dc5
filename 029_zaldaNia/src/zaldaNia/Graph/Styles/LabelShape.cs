using System.Reflection;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// Specifies the default shape of the <see cref="ILabel"/>.
/// </summary>
/// <seealso cref="ILabel"/>
/// <see cref="DefaultLabelStyle"/>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum LabelShape
{
    /// <summary>
    /// Specifies that the label's shape is a rectangle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Rectangle,

    /// <summary>
    /// Specifies that the label's shape is a rectangle with rounded corners.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    RoundRectangle,

    /// <summary>
    /// Specifies that the label's shape is an oval.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Pill,

    /// <summary>
    /// Specifies that the label's shape is a rectangle with cut corners.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Hexagon,
}
