// Stand-in for the command-line mapper's whole-number option.
using System.Globalization;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  public sealed class IntOptionAttribute : OptionAttribute
  {
    public IntOptionAttribute(string key) : base(key)
    {
    }

    public IntOptionAttribute(int index, string symbolicName) : base(index, symbolicName)
    {
    }

    internal override string ValueSyntax => "<number>";

    internal override object Convert(string text) =>
      int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : throw Invalid(text);
  }
}
