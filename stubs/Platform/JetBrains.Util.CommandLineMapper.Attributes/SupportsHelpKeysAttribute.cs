// Stand-in for the command-line mapper's mark of options that show help for -h, --help, -? or /?.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SupportsHelpKeysAttribute : Attribute
  {
  }
}
