// Stand-in for the platform's code annotation that marks a collection whose items are never null; it has no effect.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.All)]
  public sealed class ItemNotNullAttribute : Attribute
  {
  }
}
