// Stand-in for the command-line mapper's mark of options shown in help in a section of their own, under the name.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class AdvancedOptionsAttribute : Attribute
  {
    public AdvancedOptionsAttribute(string name)
    {
      Name = name;
    }

    public string Name { get; }
  }
}
