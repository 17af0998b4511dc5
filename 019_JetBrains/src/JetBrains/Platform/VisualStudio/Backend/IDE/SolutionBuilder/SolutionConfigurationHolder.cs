/*
 * Caches the active solution configuration, each project's configuration and platform keyed by its
 * full file path, and the build dependencies between projects, all for use by the solution
 * builder. Recalculate fills this state and must run first; until it succeeds, the getters return
 * the empty defaults set in the constructor. Recalculate reads the active configuration from the
 * configuration manager. It re-parses the solution file only when the file's modification time or
 * the active configuration has changed. When the IDE reports the solution as unsaved, it lays the
 * IDE's per-project values over the file's values. Project lookups match file paths ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.SolutionBuilder;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Model;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Execution.Stubs;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.ProjectModel.SolutionStructure.SolutionDefinitions;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.IDE.SolutionBuilder
{
    [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
    public class SolutionConfigurationHolder : SolutionConfigurationHolderStub
    {
        [NotNull]
        private readonly ILogger myLogger;
        [NotNull]
        private readonly ISolution mySolution;
        [NotNull]
        private readonly IActiveConfigurationManager myVSActiveConfigurationManager;
        [NotNull]
        private readonly IVsSolutionBuilderInterop myVSInterop;
        /// <summary>
        /// Starts as the Missing sentinel. Recalculate compares against that sentinel to detect
        /// failure, and against the previous value to detect a configuration switch.
        /// </summary>
        private ISolutionConfigurationAndPlatform mySolutionConfig;
        [NotNull]
        private SolutionBuildDependencies myBuildDependencies;
        /// <summary>
        /// The effective per-project map: values from the solution file, overridden by IDE values
        /// when the solution is unsaved. It is cleared and refilled in place, never replaced.
        /// </summary>
        [NotNull]
        private readonly Dictionary<string, ProjectConfigurationAndPlatform> myProjectsConfig;
        /// <summary>
        /// Holds the file-derived values separately, so each Recalculate can rebuild the effective
        /// map without parsing the solution file again.
        /// </summary>
        [NotNull]
        private IDictionary<string, ProjectConfigurationAndPlatform> myProjectsConfigFromSlnFile;
        private bool myInited;
        /// <summary>
        /// Starts at default(DateTime), so the first Recalculate that reaches the file check sees a
        /// different time and reads the solution file.
        /// </summary>
        private DateTime myLastSolutionModificationTime;

        public SolutionConfigurationHolder(Lifetime lifetime, [NotNull] ISolution solution, [NotNull] IShellLocks locks,
            [NotNull] IActiveConfigurationManager vsActiveConfigurationManager,
            [NotNull] IVsSolutionBuilderInterop vsInterop)
        {
            myLogger = Logger.GetLogger<SolutionConfigurationHolder>();
            mySolution = solution;
            myVSActiveConfigurationManager = vsActiveConfigurationManager;
            myVSInterop = vsInterop;
            // Keys are compared ignoring case, so "C:\A\B.csproj" and "c:\a\b.csproj" land on the
            // same entry.
            myProjectsConfig = new Dictionary<string, ProjectConfigurationAndPlatform>(StringComparer.InvariantCultureIgnoreCase);
            myBuildDependencies = new SolutionBuildDependencies(EmptyDictionary<string, ProjectBuildDependencies>.Instance);
            myProjectsConfigFromSlnFile = new Dictionary<string, ProjectConfigurationAndPlatform>();
            mySolutionConfig = MissingSolutionConfigurationAndPlatform.Instance;
            myLogger.Trace("ctor");
        }

        /// <summary>
        /// Returns false when no active configuration is available or there is no solution file on
        /// disk. In both cases the project map and dependencies keep their earlier contents.
        /// Otherwise it returns true.
        /// </summary>
        public override async Task<bool> Recalculate()
        {
            myLogger.Trace("Recalculate begin");
            // Kept so that switching configurations, for example from Debug to Release, forces a
            // re-read even when the solution file itself has not changed.
            var prevSolutionConfig = mySolutionConfig;
            mySolutionConfig = myVSActiveConfigurationManager.ActiveConfigurationAndPlatform.Value;
            myLogger.Trace("Recalculate. new solution config {0}", mySolutionConfig);
            if (mySolutionConfig == MissingSolutionConfigurationAndPlatform.Instance)
            {
                myLogger.Error("Can't get solution active configuration");
                return false;
            }
            myInited = true;
            // Temporary or virtual solutions and missing files have nothing to parse. The active
            // configuration has already been stored at this point, but the per-project data is
            // left unchanged.
            if (mySolution.IsTemporary || mySolution.IsVirtualSolution() || !mySolution.SolutionFilePath.ExistsFile)
            {
                myLogger.Info("Can't calculate config without solution file");
                return false;
            }
            var modificationTime = mySolution.SolutionFilePath.FileModificationTimeUtc;
            bool shouldResetConfig = false;
            Dictionary<string, ProjectConfigurationAndPlatform> configFromDte = null;
            // Both derived maps depend on the file content and on the selected configuration, so a
            // change in either one invalidates them.
            if (myLastSolutionModificationTime != modificationTime || !mySolutionConfig.Equals(prevSolutionConfig))
            {
                myLogger.Trace("Recalculate from sln file begin");
                var solutionDefinition = SolutionDefinition.Read(mySolution.SolutionFilePath);
                myProjectsConfigFromSlnFile = RecalculateProjectsConfig(solutionDefinition, mySolutionConfig);
                myBuildDependencies = RecalculateBuildDependencies(solutionDefinition);
                myLastSolutionModificationTime = modificationTime;
                myLogger.Trace("Recalculate from sln file end");
                shouldResetConfig = true;
            }
            else
            {
                myLogger.Trace("Recalculate from sln file skip");
            }
            // An unsaved solution may differ from what is on disk, so the IDE is asked for the
            // current per-project values, and those win over the file.
            var solutionSaved = await myVSInterop.GetSolutionSaved();
            myLogger.Trace("Recalculate. solutionSaved {0}", solutionSaved);
            if (!solutionSaved)
            {
                myLogger.Trace("Recalculate. solution not saved. begin");
                configFromDte = await myVSInterop.GetProjectsConfigByProjectFile();
                myLogger.Trace("Recalculate. solution not saved. end");
                shouldResetConfig = true;
            }

            // When nothing has changed, the existing effective map is kept as it is and no work is
            // done.
            if (shouldResetConfig)
            {
                myLogger.Trace("Recalculate. reset config");
                myProjectsConfig.Clear();
                // File values go in first and IDE values are written on top. Paths present in both
                // take the IDE value, and paths missing from the file are added.
                myProjectsConfig.AddRange(myProjectsConfigFromSlnFile);

                if (configFromDte != null)
                {
                    foreach (var pair in configFromDte)
                    {
                        myProjectsConfig[pair.Key] = pair.Value;
                    }
                }
                // The dump is only built when tracing is on, which avoids formatting every entry
                // otherwise.
                if (myLogger.IsTraceEnabled())
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("Recalculate dump result. begin");
                    sb.AppendLine($"solution config: {mySolutionConfig}");
                    sb.AppendLine("Projects config. begin");
                    foreach (var pair in myProjectsConfig)
                    {
                        sb.AppendLine($"{pair.Key}: {pair.Value}");
                    }
                    sb.AppendLine("Projects config. end");

                    sb.AppendLine("Build dependencies. begin");
                    sb.AppendLine(myBuildDependencies.ToString());
                    sb.AppendLine("Build dependencies. end");

                    sb.AppendLine("Recalculate dump result. end");
                    myLogger.Trace(sb.ToString());
                }
            }
            myLogger.Trace("Recalculate end");
            return true;
        }

        /// <summary>
        /// Copies the effective map into a fresh case-insensitive dictionary and looks each project
        /// up by its file location. Projects without an entry are simply absent from the result
        /// rather than mapped to a default.
        /// </summary>
        public override ProjectCollectionActiveConfiguration GetProjectsConfiguration(IEnumerable<ProjectWithData> projects)
        {
            Dictionary<ProjectWithData, ProjectConfigurationAndPlatform> configs = new Dictionary<ProjectWithData, ProjectConfigurationAndPlatform>();
            var allConfigs = new Dictionary<string, ProjectConfigurationAndPlatform>(Assertion.NotNull(myProjectsConfig, "myProjectsConfig"),
                StringComparer.InvariantCultureIgnoreCase);
            foreach (var project in projects)
            {
                if (allConfigs.TryGetValue(project.ProjectFileLocation, out var config))
                {
                    configs[project] = config;
                }
            }
            return new ProjectCollectionActiveConfiguration(configs);
        }

        public override ISolutionConfigurationAndPlatform GetSolutionActiveConfiguration()
        {
            return Assertion.NotNull(mySolutionConfig, "mySolutionConfig");
        }

        public override SolutionBuildDependencies GetSolutionBuildDependencies()
        {
            return Assertion.NotNull(myBuildDependencies, "myBuildDependencies");
        }

        /// <summary>
        /// Finds the solution file's configuration that equals the requested one, then collects the
        /// configuration each regular project uses under it, keyed by full path. Returns an empty
        /// map when no configuration matches. Projects with no entry for that configuration, and
        /// other kinds of project definitions, are skipped.
        /// </summary>
        [NotNull]
        private IDictionary<string, ProjectConfigurationAndPlatform> RecalculateProjectsConfig([NotNull] SolutionDefinition solutionDefinition,
            [NotNull] ISolutionConfigurationAndPlatform solutionConfig)
        {
            var solutionConfigurations = solutionDefinition.GetSolutionConfigurations();
            var def = solutionConfigurations.FirstOrDefault(solutionConfig.Equals);
            if (def == null)
            {
                myLogger.Trace("Recalculate end");
                if (myLogger.IsTraceEnabled())
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("Can't find solutionConfig for selected solution");
                    sb.AppendLine("Selected solution: {0}", solutionConfig);
                    sb.AppendLine("All configs: {0}", string.Join(", ", solutionConfigurations));
                    myLogger.Trace(sb.ToString());
                }
                return EmptyDictionary<string, ProjectConfigurationAndPlatform>.Instance;
            }
            var projectConfigurations = solutionDefinition.GetProjectConfigurations();
            // This local has the same name as the field but is a new map, so the field is not
            // modified here.
            var myProjectsConfig = new Dictionary<string, ProjectConfigurationAndPlatform>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var projectConfiguration in projectConfigurations)
            {
                var project = projectConfiguration.Key as RegularProjectDefinition;
                if (project != null)
                {
                    if (projectConfiguration.Value.TryGetValue(def, out var configAndPlatform))
                    {
                        myProjectsConfig[project.Location.FullPath] = configAndPlatform;
                    }
                }
            }
            return myProjectsConfig;
        }

        /// <summary>
        /// Builds the dependency map from each regular project's "ProjectDependencies" section
        /// whose value is "postProject". Each property name there is a GUID of another project, and
        /// the result maps a project path to the set of paths it depends on.
        /// </summary>
        [NotNull]
        private SolutionBuildDependencies RecalculateBuildDependencies([NotNull] SolutionDefinition solutionDefinition)
        {
            var map = new OneToSetMap<string, string>(StringComparer.InvariantCultureIgnoreCase);
            var idToFile = new Dictionary<Guid, string>();
            var references = new OneToListMap<string, Guid>(StringComparer.InvariantCultureIgnoreCase);
            // The first pass records every project's GUID. Dependencies can name projects that
            // appear later in the file, so GUIDs are resolved to paths only after all of them are
            // known.
            foreach (var project in solutionDefinition.Items.OfType<RegularProjectDefinition>())
            {
                idToFile[project.ProjectGuid] = project.Location.FullPath;
                foreach (var section in project.Items.OfType<SectionDefinition>())
                {
                    if (section.SectionName == "ProjectDependencies" && section.SectionValue == "postProject")
                    {
                        foreach (var property in section.Items.OfType<PropertyDefinition>())
                        {
                            // Property names that are not valid GUIDs are ignored.
                            if (Guid.TryParse(property.PropertyName, out var guid))
                            {
                                references.Add(project.Location.FullPath, guid);
                            }
                        }
                    }
                }
            }
            foreach (var reference in references)
            {
                foreach (var tValue in reference.Value)
                {
                    // A GUID that matches no regular project is logged and dropped instead of
                    // failing the whole calculation.
                    if (idToFile.TryGetValue(tValue, out var file))
                    {
                        map.Add(reference.Key, file);
                    }
                    else
                    {
                        myLogger.Trace("Can't find project with id {0}", tValue);
                    }
                }
            }
            // Only projects with at least one resolved dependency get an entry.
            var dependenciesMap = new Dictionary<string, ProjectBuildDependencies>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var pair in map)
            {
                dependenciesMap[pair.Key] = new ProjectBuildDependencies(pair.Value);
            }
            return new SolutionBuildDependencies(dependenciesMap);
        }
    }
}
