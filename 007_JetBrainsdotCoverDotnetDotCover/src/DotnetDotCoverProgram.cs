/*
 * Entry point for running dotCover through the .NET CLI. It installs a fallback assembly loader,
 * parses the arguments and sets up the console runner context within a lifetime. It then offers
 * the request to each command handler in ascending Order until one accepts it. The context's exit
 * code after that handler runs becomes the process exit code.
 */
using System;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DataFlow;
using JetBrains.dotCover.ConsoleRunner;
using JetBrains.dotCover.ConsoleRunner.Backend;
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;
using JetBrains.dotCover.Core;
using JetBrains.dotCover.DataAccess;
using JetBrains.dotCover.DotnetDotCover.CommandHandlers;
using JetBrains.dotCover.DotnetDotCover.CommandHandlers.Test;
using JetBrains.Util;

namespace JetBrains.dotCover.DotnetDotCover
{
    internal class DotnetDotCoverProgram
    {
        private const string EntryPointName = "Console Runner for .NET CLI";

        [STAThread]
        public static int Main(string[] args)
        {
            var resolver = new DotnetDotCoverAssemblyResolver();
            // Registered before Execute is called, so the assemblies Execute's code needs can
            // already be found in the extra lookup directories when the runtime first asks for
            // them.
            AppDomain.CurrentDomain.AssemblyResolve += (_, eventArgs) => ResolveAssembly(eventArgs, resolver);
            return Execute(args, resolver);
        }

        private static Assembly ResolveAssembly(ResolveEventArgs args, DotnetDotCoverAssemblyResolver resolver)
        {
            var assemblyShortName = new AssemblyName(args.Name).Name;
            var path = resolver.ResolvePath(assemblyShortName);
            if (path == null)
            {
                // Returning null lets the runtime's normal load failure proceed.
                return null;
            }

            return Assembly.LoadFrom(path);
        }

        private static int Execute([NotNull, ItemNotNull] string[] args, [NotNull] DotnetDotCoverAssemblyResolver resolver)
        {
            var startupDirectory = FileSystemUtil.GetCurrentDirectory();
            return DataFlow.Lifetimes.Using(lifetime =>
            {
                var parser = new DotnetDotCoverArgumentsParser(args);
                var context = ConsoleRunnerBackend.InitializeAndCreateContext(EntryPointName, startupDirectory, parser.DotCoverArguments, lifetime);
                // A null context ends the run with exit code 0, without trying any handler.
                if (context == null)
                {
                    return 0;
                }

                return ConsoleRunnerBackend.HandleExceptions(() =>
                {
                    var dotnetExeHelper = new DotnetExeHelper();
                    var coverCommandFactory = new DotnetDotCoverCoverCommandFactory(dotnetExeHelper, resolver, context);
                    var commandHandlers = new ICommandHandler[]
                        {
                            new TestCommandHandler(lifetime, dotnetExeHelper, resolver, coverCommandFactory),
                            new OtherCommandHandler(dotnetExeHelper, coverCommandFactory),
                            new HelpCommandHandler()
                        }
                        .OrderBy(handler => handler.Order);
                    // Ascending Order tries Help (200) before Other (300), which accepts
                    // everything; the first handler that returns true ends the loop.
                    foreach (var handler in commandHandlers)
                    {
                        if (handler.TryHandle(parser, context))
                        {
                            return context.ExitCode;
                        }
                    }

                    throw new Exception("Command was not handled");
                });
            });
        }
    }
}
