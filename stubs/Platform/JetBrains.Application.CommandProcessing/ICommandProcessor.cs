// Stand-in for the platform's processor of the IDE's commands (a host service, not rebuilt); the parts only hand it on.
namespace JetBrains.Application.CommandProcessing
{
  public interface ICommandProcessor
  {
  }
}
