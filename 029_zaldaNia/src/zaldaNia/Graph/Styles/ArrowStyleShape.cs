using System.Reflection;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// Specifies the shape to use for <see cref="ArrowType.Default"/>.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum ArrowStyleShape
{
    /// <summary>
    /// An arrow shape with a filled triangle.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Arrow,
    
    /// <summary>
    /// An arrow shape with two filled triangles like a half diamond.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    DoubleArrow,
    
    /// <summary>
    /// An arrow shape with a filled triangle with notched triangle cut into the triangle like a triple-winged arrow.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    NotchedArrow,
    
    /// <summary>
    /// An arrow shape with a filled trapezoid.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Trapezoid,
    
    /// <summary>
    /// An arrow shape with a filled parallelogram.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Parallelogram
}
