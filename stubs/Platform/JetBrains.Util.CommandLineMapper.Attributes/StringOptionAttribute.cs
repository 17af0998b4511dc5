// Stand-in for the command-line mapper's text option.
namespace JetBrains.Util.CommandLineMapper.Attributes
{
  public sealed class StringOptionAttribute : OptionAttribute
  {
    public StringOptionAttribute(string key) : base(key)
    {
    }

    public StringOptionAttribute(int index, string symbolicName) : base(index, symbolicName)
    {
    }

    internal override object Convert(string text) => text;
  }
}
