using System;
namespace jhp8
{
    /// <summary>
    /// Marker attribute with no members, like <see cref="zxGs.CanBeNullAttribute"/>: the obfuscated build marks
    /// parameters, return values, properties and fields with it. No file of the program holds it;
    /// written from its uses, it carries meaning only through where it is applied.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Delegate, Inherited = true, AllowMultiple = false)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}
