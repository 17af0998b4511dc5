// Stand-in for the platform's mark of a component of the application's environment (created before the shell's
// components, for the host's whole run).
using System;

namespace JetBrains.Application.Environment
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class EnvironmentComponentAttribute : Attribute
  {
  }
}
