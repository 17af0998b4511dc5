using System;
using System.Reflection;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Common;

/// <summary>
/// Describes the location and direction in which a slider parameter is modified depending on the
/// current pointer position.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
[Flags]
[GraphML(Name = "SliderParameterLocation")]
public enum SliderParameterLocation
{
    /// <summary>
    /// Describes a slider that moves horizontally from left to right.
    /// </summary>
    [GraphML(Name = "Left")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    Left = 0x1,

    /// <summary>
    /// Describes a slider that moves horizontally from right to left.
    /// </summary>
    [GraphML(Name = "Right")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    Right = 0x2,

    /// <summary>
    /// Describes a slider that moves along a vector from the source to the location.
    /// </summary>
    [GraphML(Name = "FromSource")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    FromSource = 0x4,

    /// <summary>
    /// Describes a slider that moves along a vector from the target to the location.
    /// </summary>
    [GraphML(Name = "FromTarget")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    FromTarget = 0x8,

    /// <summary>
    /// Describes a slider that moves along a vector from the center to the location.
    /// </summary>
    [GraphML(Name = "Center")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    Center = 0x10,
}
