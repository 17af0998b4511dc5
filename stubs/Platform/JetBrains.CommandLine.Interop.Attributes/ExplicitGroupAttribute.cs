// Stand-in for the command-line mapper's explicit group: the value of the group's key (--key=value) chooses the type
// by its ExplicitGroupDefinition; without the key, the default type is taken.
using System;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.CommandLine.Interop.Attributes
{
  public sealed class ExplicitGroupAttribute : OptionGroupAttribute
  {
    public ExplicitGroupAttribute(string name, string key, params Type[] types) : base(name, types)
    {
      Key = key;
    }

    public string Key { get; }
  }
}
