// Stand-in for the platform's mark of a component that lives as long as the application.
using System;

namespace JetBrains.Application
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ShellComponentAttribute : Attribute
  {
  }
}
