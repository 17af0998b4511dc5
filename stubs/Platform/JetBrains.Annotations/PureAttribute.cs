// Stand-in for the code annotations' mark of a method without side effects.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class PureAttribute : Attribute
  {
  }
}
