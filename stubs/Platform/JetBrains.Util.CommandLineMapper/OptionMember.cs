// Stand-in for the command-line mapper's view of one field of an option class: an option, a group of option classes
// to choose from, or nested options.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.CommandLine.Interop.Attributes;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.Util.CommandLineMapper
{
  internal sealed class OptionMember
  {
    private OptionMember(FieldInfo field, int declaration)
    {
      Field = field;
      Declaration = declaration;
      Option = (OptionAttribute) field.GetCustomAttributes(typeof(OptionAttribute), true).FirstOrDefault();
      Group = (OptionGroupAttribute) field.GetCustomAttributes(typeof(OptionGroupAttribute), true).FirstOrDefault();
      IsSubOptions = field.IsDefined(typeof(SubOptionsAttribute), true);
      Order = ((OptionOrderAttribute) field.GetCustomAttributes(typeof(OptionOrderAttribute), true).FirstOrDefault())?.Order ?? 0;
      var types = IsSubOptions ? new[] {field.FieldType} : Group?.Types ?? new Type[0];
      AllAlternatives = types.Select(OptionsType.Of).ToList();
      Alternatives = AllAlternatives.Where(a => a.IsSupported).ToList();
    }

    /// <summary>The field's view; null for a field the mapper doesn't fill.</summary>
    public static OptionMember Of(FieldInfo field, int declaration)
    {
      var member = new OptionMember(field, declaration);
      return member.Option != null || member.Group != null || member.IsSubOptions ? member : null;
    }

    public FieldInfo Field { get; }

    /// <summary>Place in the class hierarchy, base classes first.</summary>
    public int Declaration { get; }

    public int Order { get; }

    public OptionAttribute Option { get; }

    public OptionGroupAttribute Group { get; }

    public bool IsSubOptions { get; }

    public bool IsChoice => Group != null || IsSubOptions;

    public string ExplicitKey => (Group as ExplicitGroupAttribute)?.Key;

    /// <summary>The option classes to choose from that this system supports; for nested options, the field's class.</summary>
    public IList<OptionsType> Alternatives { get; }

    public IList<OptionsType> AllAlternatives { get; }
  }
}
