using System.Reflection;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// Specifies the policy to measure the tab size.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum GroupNodeStyleTabSizePolicy
{
    /// <summary>
    /// Uses the tab size properties of this style.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Fixed,
    /// <summary>
    /// Adjust the tab size according to the size of the respective <see cref="GroupNodeStyle.TabStyle">tab style</see>.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    AdjustToLabel,
}
