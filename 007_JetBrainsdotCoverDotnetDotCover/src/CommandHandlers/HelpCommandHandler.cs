/*
 * Prints the embedded help text when the first plain argument is missing or is "help", and
 * declines anything else so other handlers can try it. Order 200 places it ahead of the catch-all
 * handler.
 */
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;

namespace JetBrains.dotCover.DotnetDotCover.CommandHandlers
{
    internal class HelpCommandHandler : ICommandHandler
    {
        public int Order => 200;

        public bool TryHandle(DotnetDotCoverArgumentsParser parser, CommandExecutionContext context)
        {
            if (parser.Command != null && parser.Command != "help") return false;
            var helpText = HelpResource.GetStringFromHelpResource(GetType().Assembly, @"JetBrains.dotCover.DotnetDotCover.Resources.DotnetDotCoverHelp.txt");
            context.MessageWriter.WriteDirectMessage(helpText);
            return true;
        }
    }
}
