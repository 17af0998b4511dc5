using System.Reflection;

namespace zaldaNia.GraphML;

/// <summary>
/// Specifies how the serializer should behave when serializing multiple references to the same object instance.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum GraphMLSharingPolicy
{
    /// <summary>
    /// Lets the serializer decide whether an object should be inline-serialized or serialized by reference.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    Auto,

    /// <summary>
    /// Inhibits serializing shared object instances by reference. Multiple occurrences of the same instance will be
    /// rendered inline.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    Never,

    /// <summary>
    /// Forces the first occurrence of a shared instance to be rendered as a reference definition - the instance
    /// is assigned an id and a factory entry. Subsequent occurrences will be rendered as reference.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    Always
}
