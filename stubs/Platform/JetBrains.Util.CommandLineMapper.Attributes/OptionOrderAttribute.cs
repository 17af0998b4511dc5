// Stand-in for the command-line mapper's order of an option in help: lower first.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Field)]
  public sealed class OptionOrderAttribute : Attribute
  {
    public OptionOrderAttribute(int order)
    {
      Order = order;
    }

    public int Order { get; }
  }
}
