using System;
using System.Reflection;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// A set of values indicating which corners of a rectangle to display with a rounded corner.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
[Flags]
public enum Corners
{
    /// <summary>
    /// No corners have to be rounded.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    None = 0x0,

    /// <summary>
    /// Specifies that the top left corner shall be rounded.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    TopLeft = 0x1,

    /// <summary>
    /// Specifies that the top right corner shall be rounded.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    TopRight = 0x2,

    /// <summary>
    /// Specifies that the bottom left corner shall be rounded.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    BottomLeft = 0x4,

    /// <summary>
    /// Specifies that the bottom right corner shall be rounded.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    BottomRight = 0x8,

    /// <summary>
    /// Specifies that the top corners shall be rounded.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Top = TopLeft | TopRight,

    /// <summary>
    /// Specifies that the bottom corners shall be rounded.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Bottom = BottomLeft | BottomRight,

    /// <summary>
    /// Specifies that the left corners shall be rounded.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Left = TopLeft | BottomLeft,

    /// <summary>
    /// Specifies that the right corners shall be rounded.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Right = TopRight | BottomRight,

    /// <summary>
    /// Specifies that all corners shall be rounded.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    All = TopLeft | TopRight | BottomLeft | BottomRight,
}
