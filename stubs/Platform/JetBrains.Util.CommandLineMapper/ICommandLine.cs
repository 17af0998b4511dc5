// Stand-in for the platform's command line that options are mapped from: the arguments and the folder they are relative to.
namespace JetBrains.Util.CommandLineMapper
{
  public interface ICommandLine
  {
    FileSystemPath RootPath { get; }

    string[] Arguments { get; }
  }
}
