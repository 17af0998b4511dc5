// Stand-in for the platform's mark of a class whose values travel over the protocol (the reflection serializers write them).
using System;

namespace JetBrains.Application.ComponentModel
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
  public sealed class RdTypeAttribute : Attribute
  {
  }
}
