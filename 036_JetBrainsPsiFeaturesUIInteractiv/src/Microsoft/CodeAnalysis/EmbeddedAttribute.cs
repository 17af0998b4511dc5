/*
 * An empty internal sealed attribute in Microsoft.CodeAnalysis; it declares no AttributeUsage, so
 * the default usage rules apply.
 */
using System;

#pragma warning disable 1591
namespace Microsoft.CodeAnalysis
{
  internal sealed class EmbeddedAttribute : Attribute
  {
  }
}
