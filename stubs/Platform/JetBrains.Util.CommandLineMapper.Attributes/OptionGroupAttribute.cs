// Stand-in for the command-line mapper's base of option groups: the field gets an object of one of the types, chosen
// from the command line, filled with that type's own options.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Field)]
  public abstract class OptionGroupAttribute : Attribute
  {
    protected OptionGroupAttribute(string name, Type[] types)
    {
      Name = name;
      Types = types;
    }

    /// <summary>How the group is shown in help, such as "&lt;config-source&gt;".</summary>
    public string Name { get; }

    public Type[] Types { get; }

    public string HelpText { get; set; }

    public bool IsRequired { get; set; }
  }
}
