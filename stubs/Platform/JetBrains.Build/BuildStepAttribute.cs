// Stand-in for the product's build system's mark of a build step: a static method that the build runs, with its
// parameters made from what earlier steps give. No build runs here.
using System;

namespace JetBrains.Build
{
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class BuildStepAttribute : Attribute
  {
  }
}
