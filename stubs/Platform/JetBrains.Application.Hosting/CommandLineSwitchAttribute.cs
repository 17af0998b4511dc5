// Stand-in for the platform's declaration of a switch of the product's command line, by its name and group.
using System;

namespace JetBrains.Application.Hosting
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class CommandLineSwitchAttribute : Attribute
  {
    public CommandLineSwitchAttribute(string name, CommandLineInfoCategory category)
    {
      Name = name;
      Category = category;
    }

    public CommandLineSwitchAttribute(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public CommandLineInfoCategory Category { get; }
  }
}
