// Stand-in for the platform's mark of a program's main method: once the components are created, the host calls it
// with its parameters taken from the component container.
using System;

namespace JetBrains.Application.Environment
{
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class PublicStaticIntMainAttribute : Attribute
  {
  }
}
