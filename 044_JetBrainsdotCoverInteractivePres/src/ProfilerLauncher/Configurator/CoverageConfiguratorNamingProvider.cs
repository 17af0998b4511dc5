/*
 * Supplies the coverage wording for the shared profiler configurator by string id, such as labels,
 * descriptions, the main verb and help values. It is a stateless singleton reached through
 * Instance, and ConfiguratorFacade passes it to both configurator builders.
 */
using JetBrains.Profiler.Editor.Windows.ViewModel.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Configurator
{
    internal class CoverageConfiguratorNamingProvider : INamingProvider
    {
        public static readonly INamingProvider Instance = new CoverageConfiguratorNamingProvider();

        /// <summary>
        /// The private constructor keeps Instance as the only object of this type.
        /// </summary>
        private CoverageConfiguratorNamingProvider()
        {
        }

        /// <summary>
        /// Ids are matched exactly, including case. Any other id, null included, falls to the
        /// default case and yields an empty string rather than null.
        /// </summary>
        public string this[string id]
        {
            get
            {
                switch (id)
                {
                    case "Arguments.MainVerb":
                        // The verb used where the configurator's wording takes its main action
                        // word.
                        return "cover";
                    
                    case "Arguments.ProfileChildProcesses":
                        return "Cover child processes";
                    
                    case "Arguments.ProfileEverythingDescription":
                        return "Any .NET process started after you run the coverage session";
                    
                    case "Arguments.ProfileEverythingComment":
                        return "Run a coverage session, then start a .NET process you want to cover";
                    
                    case "Arguments.FilterProcessCaption":
                        return "Specify mask to define which processes should be excluded from coverage analysis. For example, *service.exe";
                    
                    case "Arguments.ProfileOnlySpecified":
                        return "Cover only specified .NET processes";
                    
                    case "Filters.IncludePatternFilters":
                        return "Analyze code in";
                    
                    case "Filters.ExcludePatternFilters":
                        return "Do not analyze code in";
                    
                    case "Filters.AttributeFilters":
                        return "Do not analyze code";
                    
                    case "Filters.Title":
                        return "Coverage Filters";

                    case "EditFiltersHelpKeyWord":
                        return "dotCover__Setting_up_Coverage_Filters";
                    
                    case "PreferredProductHelpArgumentValue":
                        return "dotcover";
                    
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
