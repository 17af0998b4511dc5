/*
 * Marks a parameter, property, method, field or delegate whose value may be null, and carries no
 * data.
 */
using System;
namespace zxGs
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Delegate, Inherited = true, AllowMultiple = false)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}
