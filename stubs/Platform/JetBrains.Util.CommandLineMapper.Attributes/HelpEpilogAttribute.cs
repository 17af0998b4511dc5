// Stand-in for the command-line mapper's mark of a static method that writes the closing text of help.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class HelpEpilogAttribute : Attribute
  {
  }
}
