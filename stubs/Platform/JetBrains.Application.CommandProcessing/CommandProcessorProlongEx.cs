// Stand-in for the platform's prolonging of the command that runs until the lifetime ends: the host's commands are not
// rebuilt, so none runs to be prolonged.
using JetBrains.Lifetimes;

namespace JetBrains.Application.CommandProcessing
{
  public static class CommandProcessorProlongEx
  {
    public static void ProlongCurrentCommand(this ICommandProcessor commandProcessor, Lifetime lifetime, string name)
    {
    }
  }
}
