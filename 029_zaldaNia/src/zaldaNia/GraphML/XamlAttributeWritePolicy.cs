using System.Reflection;

namespace zaldaNia.GraphML;

/// <summary>
/// Specifies the strategy to use when serializing objects to GraphML.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum XamlAttributeWritePolicy
{
    /// <summary>
    /// Use the default policy.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    Auto,

    /// <summary>
    /// Never use Xaml syntax for serialization.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    Never,

    /// <summary>
    /// Always use Xaml syntax for serialization.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    Always
}
