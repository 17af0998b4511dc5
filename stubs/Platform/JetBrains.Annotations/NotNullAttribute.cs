// Stand-in for the platform's code annotation that marks a value as never null; it has no effect.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.All)]
  public sealed class NotNullAttribute : Attribute
  {
  }
}
