// Stand-in for the command-line mapper's mark of a static method that lists the usage examples shown in help.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class UsageExamplesAttribute : Attribute
  {
  }
}
