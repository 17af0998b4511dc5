// Stand-in for the platform's command line of the host process: the arguments and the folder they are relative to.
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper;

namespace JetBrains.Application.Hosting
{
  public class HostCommandLine : ICommandLine
  {
    public HostCommandLine(FileSystemPath rootPath, string[] arguments, string commandLine)
    {
      RootPath = rootPath;
      Arguments = arguments;
      CommandLine = commandLine;
    }

    public FileSystemPath RootPath { get; }

    public string[] Arguments { get; }

    /// <summary>The whole command line of the process, as the system gave it.</summary>
    public string CommandLine { get; }
  }
}
