/*
 * Supplies the coverage controller window's tooltips and pending-state texts by string id. It is a
 * stateless singleton, and CoverageControllerStarter passes it to the WPF controller.
 */
using JetBrains.Profiler.InternalLauncher.UI;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Controller
{
    internal class CoverageControllerNamingProvider : IControllerNamingProvider
    {
        public static readonly IControllerNamingProvider Instance = new CoverageControllerNamingProvider();

        private CoverageControllerNamingProvider()
        {
        }

        /// <summary>
        /// Unlike the configurator provider, an unknown id yields null instead of an empty string.
        /// Ids are matched exactly as spelled here, so the consumer's ids must agree character for
        /// character.
        /// </summary>
        public string this[string id]
        {
            get
            {
                switch (id)
                {
                    case "GetSnapshotAndWaitTootip":
                        return "Get a snapshot and suspend collecting coverage data";
                    case "GetSnapshotAndStartTootip":
                        return "Get a snapshot and continue collecting coverage data";
                    case "StartTooltip":
                        return "Start collecting coverage data";
                    case "DropTooltip":
                        return "Suspend collecting coverage data and drop all previously collected data";
                    case "StartProfilerPendingStateText":
                        return "Waiting for the coverage analysis to start...";
                    case "CloseProfilerPendingStateText":
                        return "Waiting for the coverage analysis to stop...";
                    case "ProfilerIsUnderApiPendingStateText":
                        return "Coverage analysis is operated via API";
                }

                return null;
            }
        }
    }
}
