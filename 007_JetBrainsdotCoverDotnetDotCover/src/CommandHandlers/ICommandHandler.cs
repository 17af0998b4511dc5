/*
 * Contract for a handler that returns true from TryHandle when it takes a parsed command, with an
 * integer Order.
 */
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;
using JetBrains.Util;

namespace JetBrains.dotCover.DotnetDotCover.CommandHandlers
{
  internal interface ICommandHandler
  {
    int Order { get; }
    bool TryHandle(DotnetDotCoverArgumentsParser parser, CommandExecutionContext context);
  }
}
