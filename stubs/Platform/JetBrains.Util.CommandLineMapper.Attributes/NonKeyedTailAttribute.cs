// Stand-in for the command-line mapper's tail: the arguments without a key from the position on, as one command-line
// text (an argument with a space or quote is quoted).
namespace JetBrains.Util.CommandLineMapper.Attributes
{
  public sealed class NonKeyedTailAttribute : OptionAttribute
  {
    public NonKeyedTailAttribute(int index) : base(index, "[<arguments>...]")
    {
    }

    internal override object Convert(string text) => text;
  }
}
