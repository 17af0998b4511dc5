using System.Reflection;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// The style of rectangular corners.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum CornerStyle
{
    /// <summary>
    /// Specifies that corners shall be rounded.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Round,

    /// <summary>
    /// Specifies that corners shall be cut diagonally.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Cut,
}
