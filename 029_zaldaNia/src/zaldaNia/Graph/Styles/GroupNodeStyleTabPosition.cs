using System.Reflection;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// Specifies the position of the <see cref="GroupNodeStyle.TabStyle">tab</see> relative to the group node.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum GroupNodeStyleTabPosition
{
    /// <summary>
    /// There is no tab.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    None,
    /// <summary>
    /// The tab is placed on the inside at the "top-left" (the leading position within the content).
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    TopLeading,
    /// <summary>
    /// The tab is placed on the inside at the "top-right" (the trailing position within the content).
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    TopTrailing,
    /// <summary>
    /// The tab is placed on the inside at the center of the top.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Top,
    /// <summary>
    /// The tab is placed on the inside at the "bottom-left" (the leading position within the content).
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    BottomLeading,
    /// <summary>
    /// The tab is placed on the inside at the "bottom-right" (the trailing position within the content).
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    BottomTrailing,
    /// <summary>
    /// The tab is placed on the inside at the center of the bottom.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Bottom,
    /// <summary>
    /// The tab is placed on the inside at the "left-top" (the leading position within the content).
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    LeftLeading,
    /// <summary>
    /// The tab is placed on the inside at the "left-bottom" (the trailing position within the content).
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    LeftTrailing,
    /// <summary>
    /// The tab is placed on the inside at the center of the left side.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Left,
    /// <summary>
    /// The tab is placed on the inside at the "right-top" (the leading position within the content).
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    RightLeading,
    /// <summary>
    /// The tab is placed on the inside at the "right-bottom" (the trailing position within the content).
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    RightTrailing,
    /// <summary>
    /// The tab is placed on the inside at the center of the right side.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Right,
}
