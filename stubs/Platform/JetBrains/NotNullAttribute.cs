// Stand-in for the platform's mark of a value that is never null, reached from all of the platform's namespaces.
using System;

namespace JetBrains
{
  [AttributeUsage(AttributeTargets.All)]
  public sealed class NotNullAttribute : Attribute
  {
  }
}
