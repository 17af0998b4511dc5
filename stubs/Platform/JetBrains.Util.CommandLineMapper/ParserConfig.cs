// Stand-in for the command-line mapper's settings of a parser.
namespace JetBrains.Util.CommandLineMapper
{
  public sealed class ParserConfig
  {
    internal bool UndefinedKeysAsIs { get; private set; }

    public ParserConfig TreatUndefinedKeyAsIs()
    {
      UndefinedKeysAsIs = true;
      return this;
    }
  }
}
