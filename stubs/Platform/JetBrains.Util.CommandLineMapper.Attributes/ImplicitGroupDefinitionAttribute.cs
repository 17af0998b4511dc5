// Stand-in for the command-line mapper's name and help of a set of options, shown when they are one way among others.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ImplicitGroupDefinitionAttribute : Attribute
  {
    public ImplicitGroupDefinitionAttribute(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public string HelpText { get; set; }
  }
}
