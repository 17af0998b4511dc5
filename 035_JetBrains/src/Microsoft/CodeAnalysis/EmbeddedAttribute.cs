/*
 * Declares an internal, sealed marker attribute usable on any target. Because of the Conditional
 * attribute, its uses are kept only when CODE_ANALYSIS_EMBEDDED is defined.
 */
namespace Microsoft.CodeAnalysis
{
#pragma warning disable


    using global::System;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;

    [AttributeUsage(AttributeTargets.All)]
    [Conditional("CODE_ANALYSIS_EMBEDDED")]
    internal sealed class EmbeddedAttribute : Attribute
    {
        public EmbeddedAttribute()
        {
        }
    }
}
