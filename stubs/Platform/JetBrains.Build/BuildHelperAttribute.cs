// Stand-in for the product's build system's mark of a build helper: a class that the build makes and asks while it
// writes the product's installation. No build runs here.
using System;

namespace JetBrains.Build
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class BuildHelperAttribute : Attribute
  {
  }
}
