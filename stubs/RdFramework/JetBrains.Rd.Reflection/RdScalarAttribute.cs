// Stand-in for the protocol framework's mark of a value class that the reflection serializers write field by field.
using System;

namespace JetBrains.Rd.Reflection
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct)]
  public sealed class RdScalarAttribute : Attribute
  {
  }
}
