using System.Reflection;

namespace zaldaNia.jalsaTro.UI.Drawing;

/// <summary>
/// Specifies the default shape of a shape node.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum ShapeNodeShape
{
    /// <summary>
    /// Specifies that the node's shape is a rectangle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Rectangle,

    /// <summary>
    /// Specifies that the node's shape is a rectangle with rounded corners.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    RoundRectangle = Rectangle + 1,

    /// <summary>
    /// Specifies that the node has an elliptic shape.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Ellipse,

    /// <summary>
    /// Specifies that the node has a triangle shape with the tip at the bottom.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Triangle,

    /// <summary>
    /// Specifies that the node has a triangle shape with the tip at the top.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Triangle2,

    /// <summary>
    /// Specifies that the node has a shape of a leaning rectangle skewed to the left.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    ShearedRectangle,

    /// <summary>
    /// Specifies that the node has a shape of a leaning rectangle skewed to the right.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    ShearedRectangle2,

    /// <summary>
    /// Specifies that the node has a shape of a trapezium.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Trapez,

    /// <summary>
    /// Specifies that the node has a shape of an upside down trapezium.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Trapez2,

    /// <summary>
    /// Specifies that the node has a shape of a pentagram with one point downwards.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Star5,

    /// <summary>
    /// Specifies that the node has a shape of a star with 6 points, two pointing up and down.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Star6,

    /// <summary>
    /// Specifies that the node has a shape of a star with 8 points, one pointing up and down.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Star8,

    /// <summary>
    /// Specifies that the node's shape is a right facing fat arrow.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    FatArrow,

    /// <summary>
    /// Specifies that the node's shape is a left facing fat arrow.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    FatArrow2,

    /// <summary>
    /// Specifies that the node has an diamond shape.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Diamond,

    /// <summary>
    /// Specifies that the node has an octagon shape.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Octagon,

    /// <summary>
    /// Specifies that the node has a hexagonal shape that is greater in x direction.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Hexagon,

    /// <summary>
    /// Specifies that the node has a hexagonal shape that is greater in y direction.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Hexagon2,

    /// <summary>
    /// Specifies that the node is shape of a pentagram with one point upwards.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Star5Up,

    /// <summary>
    /// Specifies that the node is shape of a pill.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Pill,
}
