// Stand-in for the command-line mapper's choice among an enum's members, by name; members that a filter attribute
// rules out on this system are no choice. DefaultValue2 lists defaults in order of preference: the first that is a
// choice here is taken.
using System;
using System.Linq;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  public sealed class EnumOptionAttribute : OptionAttribute
  {
    public EnumOptionAttribute(string key, Type enumType) : base(key)
    {
      EnumType = enumType;
    }

    public Type EnumType { get; }

    public object[] DefaultValue2 { get; set; }

    internal string[] Choices => Enum.GetNames(EnumType)
      .Where(name => GlobalOptionFilterBaseAttribute.Allows(EnumType.GetField(name))).ToArray();

    internal override string ValueSyntax => "<" + string.Join("|", Choices) + ">";

    internal override object Default =>
      DefaultValue2?.FirstOrDefault(value => Choices.Contains(Enum.GetName(EnumType, value))) ?? DefaultValue;

    internal override object Convert(string text)
    {
      var name = Choices.FirstOrDefault(choice => string.Equals(choice, text, StringComparison.OrdinalIgnoreCase));
      return name != null ? Enum.Parse(EnumType, name) : throw Invalid(text);
    }
  }
}
