using System.Reflection;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// Specifies the shape of the <see cref="GroupNodeStyle.IconStyle">expand/collapse icon</see>.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum GroupNodeStyleIconType
{
    /// <summary>
    /// No icon is rendered.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    None,
    /// <summary>
    /// Renders a chevron that points "upwards".
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    ChevronUp,
    /// <summary>
    /// Renders a chevron that points "downwards".
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    ChevronDown,
    /// <summary>
    /// Renders a chevron that points "left".
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    ChevronLeft,
    /// <summary>
    /// Renders a chevron that points "right".
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    ChevronRight,
    /// <summary>
    /// Renders a triangle that points "upwards".
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    TriangleUp,
    /// <summary>
    /// Renders a triangle that points "downwards".
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    TriangleDown,
    /// <summary>
    /// Renders a triangle that points "left".
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    TriangleLeft,
    /// <summary>
    /// Renders a triangle that points "right".
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    TriangleRight,
    /// <summary>
    /// Renders a plus icon.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Plus,
    /// <summary>
    /// Renders a minus icon.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Minus,
}
