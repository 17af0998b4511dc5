// Stand-in for the platform's code annotation that marks a collection or task whose items may be null; it has no effect.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.All)]
  public sealed class ItemCanBeNullAttribute : Attribute
  {
  }
}
