// Stand-in for the command-line mapper's command: the word that chooses the type in a command group.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class CommandDefinitionAttribute : Attribute
  {
    public CommandDefinitionAttribute(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public string HelpText { get; set; }
  }
}
