/*
 * Declares an internal, sealed marker attribute with no members in the Microsoft.CodeAnalysis
 * namespace.
 */
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : global::System.Attribute {
    }
}
