// Stand-in for the platform's code annotation: the method's result must be used.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class MustUseReturnValueAttribute : Attribute
  {
  }
}
