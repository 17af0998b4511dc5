using System.Reflection;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// Specifies the shape of the <see cref="GroupNodeStyle.IconStyle">icon's background</see>.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum GroupNodeStyleIconBackgroundShape
{
    /// <summary>
    /// No background is rendered.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    None,
    /// <summary>
    /// The icon is rendered on a white transparent circle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Circle,
    /// <summary>
    /// The icon is rendered on a white solid circle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    CircleSolid,
    /// <summary>
    /// The icon is rendered on a white transparent square.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Square,
    /// <summary>
    /// The icon is rendered on a white solid square.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    SquareSolid,
    /// <summary>
    /// The icon is rendered on a white transparent rounded rectangle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    RoundRectangle,
    /// <summary>
    /// The icon is rendered on a white solid rounded rectangle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    RoundRectangleSolid,
}
