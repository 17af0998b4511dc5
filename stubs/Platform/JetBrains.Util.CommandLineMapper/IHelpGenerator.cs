// Stand-in for the command-line mapper's help of an option class.
namespace JetBrains.Util.CommandLineMapper
{
  public interface IHelpGenerator
  {
    IOptionFormatter OptionFormatter { get; }

    string GetHelp();
  }
}
