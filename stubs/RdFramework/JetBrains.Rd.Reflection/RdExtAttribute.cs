// Stand-in for the protocol framework's mark of a protocol extension: a class bound at the top level under its type name on both sides.
using System;

namespace JetBrains.Rd.Reflection
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct)]
  public sealed class RdExtAttribute : Attribute
  {
  }
}
