// Stand-in for the standalone IDE's processor of commands (a host service, not rebuilt); the parts only take it.
namespace JetBrains.Application.CommandProcessing
{
  [ShellComponent]
  public class StandaloneCommandProcessor : ICommandProcessor
  {
  }
}
