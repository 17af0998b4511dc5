// Stand-in for the command-line mapper's mark of options that show help for the command "help" (or "help <command>").
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SupportsHelpCommandAttribute : Attribute
  {
  }
}
