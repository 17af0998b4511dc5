// Stand-in for the command-line mapper's member of an explicit group: the value of the group's key that chooses the type.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ExplicitGroupDefinitionAttribute : Attribute
  {
    public ExplicitGroupDefinitionAttribute(string key, string value)
    {
      Key = key;
      Value = value;
    }

    public string Key { get; }

    public string Value { get; }

    /// <summary>The type taken when the group's key is not given.</summary>
    public bool IsDefault { get; set; }
  }
}
