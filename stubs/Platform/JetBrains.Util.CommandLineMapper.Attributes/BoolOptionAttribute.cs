// Stand-in for the command-line mapper's switch: the key alone sets the field to true (--key=false sets false).
namespace JetBrains.Util.CommandLineMapper.Attributes
{
  public sealed class BoolOptionAttribute : OptionAttribute
  {
    public BoolOptionAttribute(string key) : base(key)
    {
    }

    internal override bool IsFlag => true;

    internal override object Convert(string text) => bool.TryParse(text, out var value) ? value : throw Invalid(text);
  }
}
