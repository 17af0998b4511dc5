// Stand-in for the command-line mapper's base of option attributes: the field gets the value of a keyed option
// (--key=value) or of the argument at a position among those without a key.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Field)]
  public abstract class OptionAttribute : Attribute
  {
    protected OptionAttribute(string key)
    {
      Key = key;
      Index = -1;
    }

    protected OptionAttribute(int index, string symbolicName)
    {
      Index = index;
      SymbolicValue = symbolicName;
    }

    /// <summary>Null for a positional option.</summary>
    public string Key { get; }

    /// <summary>The position among the arguments without a key; -1 for a keyed option.</summary>
    public int Index { get; }

    public string Alias { get; set; }

    /// <summary>How the value is shown in help, such as "&lt;pid&gt;".</summary>
    public string SymbolicValue { get; set; }

    public string HelpText { get; set; }

    public bool IsRequired { get; set; }

    /// <summary>The value when the option is not given.</summary>
    public object DefaultValue { get; set; }

    /// <summary>The value when the key is given without one.</summary>
    public string EmptyValue { get; set; }

    /// <summary>True when the key alone sets the option and takes no value.</summary>
    internal virtual bool IsFlag => false;

    internal virtual string ValueSyntax => "<value>";

    /// <summary>The field's value for the text; throws CommandLineException when the text does not fit.</summary>
    internal abstract object Convert(string text);

    /// <summary>The value written back as command-line text, for usage examples.</summary>
    internal virtual string Format(object value) => value.ToString();

    internal virtual object Default => DefaultValue;

    internal string Name => Key != null ? "--" + Key : SymbolicValue;

    internal CommandLineException Invalid(string text) => new CommandLineException($"Invalid value '{text}' for {Name}");
  }
}
