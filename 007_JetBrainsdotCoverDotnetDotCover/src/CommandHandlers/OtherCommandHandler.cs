/*
 * Fallback handler for any command. It reads the dotCover parameters, merging in an XML file when
 * one is named. It then either starts a new instance or builds a cover command from the bag and
 * the parsed arguments and runs it. It claims every invocation it sees, so any handler that should
 * take precedence needs a lower Order.
 */
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;
using JetBrains.dotCover.ConsoleRunner.Backend.Instance;
using JetBrains.dotCover.DotnetDotCover.CommandHandlers.Test;
using JetBrains.dotCover.DotnetDotCover.dotCover;

namespace JetBrains.dotCover.DotnetDotCover.CommandHandlers
{
    internal class OtherCommandHandler : ICommandHandler
    {
        private readonly DotnetExeHelper myDotnetExeHelper;
        private readonly DotnetDotCoverCoverCommandFactory myCoverCommandFactory;

        public OtherCommandHandler(DotnetExeHelper dotnetExeHelper, DotnetDotCoverCoverCommandFactory coverCommandFactory)
        {
            myDotnetExeHelper = dotnetExeHelper;
            myCoverCommandFactory = coverCommandFactory;
        }

        public int Order => 300;

        public bool TryHandle(DotnetDotCoverArgumentsParser parser, CommandExecutionContext context)
        {
            var bag = DotnetDotCoverXmlParameter.ReadXml(parser.DotCoverArguments, context.PathConverter, context.MessageWriter);
            var startNewInstanceParameter = new StartNewInstanceParameter(context, bag);
            if (startNewInstanceParameter.TryStartInstance())
            {
                return true;
            }
            var command = myCoverCommandFactory.Create(bag, parser, null, null);
            // Unused parameters are reported once the command has been built from the bag, and
            // before it executes.
            bag.ReportUnusedParameters(context.MessageWriter);
            command.Execute();
            return true;
        }
    }
}
