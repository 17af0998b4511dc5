// Stand-in for the command-line mapper's parser: the arguments of a command line, to be mapped onto options.
namespace JetBrains.Util.CommandLineMapper
{
  public interface ICommandLineParser
  {
    /// <summary>The arguments after the program's name.</summary>
    string[] Arguments { get; }

    /// <summary>True when keys that no option defines are left to the mapper instead of refused.</summary>
    bool TreatsUndefinedKeysAsIs { get; }
  }
}
