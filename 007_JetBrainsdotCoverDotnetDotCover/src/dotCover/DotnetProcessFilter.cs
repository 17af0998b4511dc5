/*
 * Decides, for each connecting process, whether it is measured, accepted or rejected. The decision
 * rests on a DisableDotnetFilters switch, on whether it is the first process, and on its command
 * line.
 */
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using JetBrains.Common.UnitTesting.ControlKindProviders.RemoteApi.Measure;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Standard;
using JetBrains.Profiler.Windows.RemoteApi;

namespace JetBrains.dotCover.DotnetDotCover.dotCover
{
    internal class DotnetProcessFilter
    {
        [NotNull] private readonly BoolParameter myDisableDotnetFilters;
        /// <summary>
        /// Matches case-sensitively anywhere in the command line, e.g. "C:\dotnet\dotnet.exe exec
        /// C:\dotnet\sdk\MSBuild.dll"; "dotnet" must be followed by at least one character before "
        /// exec ".
        /// </summary>
        [NotNull] private static readonly Regex ourMsBuildRegex = new Regex(@"dotnet.+ exec .+MSBuild.dll");
        [NotNull] private static readonly Regex ourRoslynRegex = new Regex(@"dotnet.+VBCSCompiler");

        public DotnetProcessFilter([NotNull] IParametersBag bag)
        {
            myDisableDotnetFilters = new BoolParameter(bag, false, "DisableDotnetFilters");
        }

        public MeasureRemoteController.Acceptance Filter([NotNull] IMeasureAcceptParameters arg)
        {
            // With filters disabled, every process is measured, including the first.
            if (myDisableDotnetFilters.Value)
            {
                return MeasureRemoteController.Acceptance.Measure;
            }

            // Checked before the regexes, so the first process is accepted even if its command
            // line matches one of them.
            if (arg.ConnectionInfo.IsFirstProcess)
            {
                return MeasureRemoteController.Acceptance.Accept;
            }

            if (ourMsBuildRegex.IsMatch(arg.ConnectionInfo.CommandLine))
            {
                return MeasureRemoteController.Acceptance.Reject;
            }

            if (ourRoslynRegex.IsMatch(arg.ConnectionInfo.CommandLine))
            {
                return MeasureRemoteController.Acceptance.Reject;
            }

            return MeasureRemoteController.Acceptance.Measure;
        }
    }
}
