using System.Reflection;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// Specifies the position of the <see cref="GroupNodeStyle.IconStyle">expand/collapse icon</see>.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum  GroupNodeStyleIconPosition
{
    /// <summary>
    /// Places the icon on the tab at its leading position. If there is no tab,
    /// the icon will be placed inside the node instead.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Leading,
    /// <summary>
    /// Places the icon on the tab at its trailing position. If there is no tab,
    /// the icon will be placed inside the node instead.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Trailing,
}
