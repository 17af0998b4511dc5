// Stand-in for the command-line mapper of an option class: fills new options from the parsed command line.
using System;

namespace JetBrains.Util.CommandLineMapper
{
  public interface ICommandLineMapper<out T>
  {
    IHelpGenerator HelpGenerator { get; }

    /// <summary>The options; throws CommandLineException when the arguments don't fit them.</summary>
    T Map(ICommandLineParser parser);

    /// <summary>As Map; when the command line asks for help, the help goes to the action instead.</summary>
    T Map(ICommandLineParser parser, Action<string> help);
  }
}
