/*
 * Loads either a .sln file or a single project file into an MsBuildSolution backed by one MSBuild
 * ProjectCollection. For a solution, each entry becomes an MsBuildProject whose kind records
 * whether it is a solution folder, filtered out by the user profile, a web site, missing, failed
 * or loaded, and all entries are indexed by GUID. NestedProjects entries then assign parents, and
 * entries left without a parent become the roots. Any other file is loaded as the only root
 * project under a placeholder solution entry. Both paths end with a duplicate-GUID check that
 * reports through the error consumers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.MsBuild.Diagnostics;
using JetBrains.ProjectModel.MsBuild.Extensions;
using JetBrains.ProjectModel.MsBuild.Internal;
using JetBrains.ProjectModel.Properties.Common;
using JetBrains.ProjectModel.Properties.WebSite;
using JetBrains.ProjectModel.SolutionFileParser;
using JetBrains.Util;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Exceptions;

namespace JetBrains.ProjectModel.MsBuild
{
    [ShellComponent]
    public class MsBuildSolutionOrProjectFileLoader
    {
        /// <summary>
        /// Receives every load error, from a missing file to a failed project evaluation.
        /// </summary>
        [NotNull] private readonly MsBuildErrorConsumers myConsumers;

        public MsBuildSolutionOrProjectFileLoader([NotNull] MsBuildErrorConsumers consumers)
        {
            myConsumers = consumers;
        }

        /// <summary>
        /// Returns null after logging when the file is missing, the solution has parse errors or a
        /// standalone project file's load reports failure; an empty location throws instead.
        /// </summary>
        [CanBeNull]
        public MsBuildSolution LoadSolution([NotNull] FileSystemPath location, [NotNull] IMsBuildSolutionUserProfile profile)
        {
            if (location.IsNullOrEmpty())
            {
                throw new ArgumentException("solutionFileLocation.IsNullOrEmpty()", "location");
            }
            // A missing file is a logged load error, not an exception.
            if (!location.ExistsFile)
            {
                myConsumers.LogError(new SolutionFileNotFound(location));
                return null;
            }

            // The collection goes to the solution and is disposed here only on the paths that
            // return null.
            var collection = new ProjectCollection();
            var rootProjects = new List<MsBuildProject>();

            // The extension test ignores case, so Foo.SLN is treated as a solution.
            if (location.ExtensionWithDot.Equals(".sln", StringComparison.OrdinalIgnoreCase))
            {
                // Real solution

                ISlnFile solutionFile = SolutionFileParser.SolutionFileParser.ParseFile(location);
                var solution = new MsBuildSolution(collection, location, rootProjects, solutionFile);
                // On parse errors no project is loaded at all.
                if (solutionFile.HasErrors)
                {
                    myConsumers.LogError(new SolutionFileParseError(solutionFile));
                    collection.Dispose();
                    return null;
                }

                var slnProjects = solutionFile.Projects;
                // Keyed by the entry's GUID; with duplicate GUIDs the later entry replaces the
                // earlier one here, while both stay in allProjects and are reported by
                // RunDiagnostics.
                var projectsMap = new Dictionary<Guid, MsBuildProject>();
                var allProjects = new List<MsBuildProject>();
                foreach (SlnFileProject slnProject in slnProjects)
                {
                    bool isSolutionFolder = slnProject.ProjectTypeGuid ==
                                            SolutionFolderProjectPropertiesFactory.ProjectTypeGuid;

                    bool isWebSite = slnProject.ProjectTypeGuid ==
                                         WebSiteProjectPropertiesFactory.ProjectTypeGuid;

                    if (!isSolutionFolder)
                    {
                        FileSystemPath projectLocation = slnProject.GetLocation();

                        // Entries the profile filters out are recorded as unloaded without reading
                        // their project file.
                        if (!profile.Filter(slnProject))
                        {
                            var project = new MsBuildProject(slnProject, solution, null, solutionFile, MsBuildProjectKind.ProjectUnloaded);
                            AddProject(allProjects, projectsMap, slnProject, project);
                        }
                        else if (isWebSite)
                        {
                            // WebSite virtual project

                            FileSystemPath websiteRootFolder = WebSiteProjectUpdater.GetWebSiteProjectLocation(slnProject);

                            // A web site has no project file to evaluate; a missing root folder is
                            // logged, but the entry is still recorded with the same kind and no
                            // evaluated project.
                            if (!websiteRootFolder.ExistsDirectory)
                            {
                                myConsumers.LogError(new MsBuildProjectLoadError(string.Format("WebSite root folder '{0}' not found", websiteRootFolder.FullPath)));
                                var project = new MsBuildProject(slnProject, solution, null, solutionFile, MsBuildProjectKind.Project);
                                AddProject(allProjects, projectsMap, slnProject, project);
                            }
                            else
                            {
                                var project = new MsBuildProject(slnProject, solution, null, solutionFile, MsBuildProjectKind.Project);
                                AddProject(allProjects, projectsMap, slnProject, project);
                            }
                        }
                        else if (!projectLocation.ExistsFile)
                        {
                            // A missing project file is logged and kept as a failed entry, so it
                            // still appears in the tree and can take part in nesting.
                            myConsumers.LogError(new MsBuildProjectLoadError(string.Format("Project file '{0}' not found.", projectLocation)));
                            var project = new MsBuildProject(slnProject, solution, null, solutionFile, MsBuildProjectKind.ProjectLoadFailed);
                            AddProject(allProjects, projectsMap, slnProject, project);
                        }
                        else
                        {
                            // The first callback records the evaluated project, and the second
                            // logs the exception and records a failed entry; global properties and
                            // tools version come from the profile.
                            collection.LoadProject(projectLocation, 
                                                    project =>
                                                        {
                                                            var msbuildProject = new MsBuildProject(slnProject, solution, project, solutionFile, MsBuildProjectKind.Project);
                                                            AddProject(allProjects, projectsMap, slnProject, msbuildProject);
                                                        },
                                                    exception =>
                                                        {
                                                            myConsumers.LogError(new MsBuildProjectLoadError(exception));
                                                            var project = new MsBuildProject(slnProject, solution, null, solutionFile, MsBuildProjectKind.ProjectLoadFailed);
                                                            AddProject(allProjects, projectsMap, slnProject, project);
                                                        },
                                                    profile.GlobalProperties,
                                                    profile.ToolsVersion);
                        }
                    }
                    else
                    {
                        // Solution folders
                        var project = new MsBuildProject(slnProject, solution, null, solutionFile, MsBuildProjectKind.SolutionFolder);
                        // Solution folders get no MSBuild evaluation but are still indexed by
                        // GUID, so projects can nest under them.
                        AddProject(allProjects, projectsMap, slnProject, project);
                    }
                }

                // Project relations
                foreach (var relation in from nestedProjectsSection in solutionFile.GlobalSections["NestedProjects"] from pair in nestedProjectsSection.Properties from value in pair.Value select Pair.Of(pair.Key, value))
                {
                    Guid projectItemGuid;
                    Guid projectContainerGuid;
                    // Each NestedProjects line maps a child GUID to its container GUID; lines
                    // whose GUIDs do not parse or match no known entry are ignored.
                    if (Guid.TryParse(relation.First, out projectItemGuid) && Guid.TryParse(relation.Second, out projectContainerGuid))
                    {
                        MsBuildProject projectItem;
                        MsBuildProject projectContainer;
                        if (projectsMap.TryGetValue(projectItemGuid, out projectItem) && projectsMap.TryGetValue(projectContainerGuid, out projectContainer))
                        {
                            projectItem.AssignParent(projectContainer);
                        }
                    }
                }

                // Runs after nesting, so only entries without a container become roots.
                foreach (var project in allProjects)
                {
                    if (project.ParentProject == null)
                    {
                        rootProjects.Add(project);
                    }
                }

                RunDiagnostics(solution);
                return solution;
            }
            else
            {
                // Project file wrapper solution

                var solution = new MsBuildSolution(collection, location, rootProjects, null);
                // Placeholder entry named after the file with empty project and type GUIDs; the
                // empty GUID keeps it out of the duplicate check.
                var dummySlnFileProject = new SlnFileProject(location.NameWithoutExtension, Guid.Empty, Guid.Empty, location.FullPath, location);
                bool success = collection.LoadProject(location,
                                                      project => rootProjects.Add(new MsBuildProject(dummySlnFileProject, solution, project, null, MsBuildProjectKind.Project)),
                                                      exception =>
                                                          {
                                                              myConsumers.LogError(new MsBuildProjectLoadError(exception));
                                                              rootProjects.Add(new MsBuildProject(dummySlnFileProject, solution, null, null, MsBuildProjectKind.ProjectLoadFailed));
                                                          },
                                                      profile.GlobalProperties,
                                                      profile.ToolsVersion);
                // When the load reports failure, the collection is disposed and no solution is
                // returned.
                if (!success)
                {
                    collection.Dispose();
                    return null;
                }

                RunDiagnostics(solution);

                return solution;
            }
        }

        /// <summary>
        /// Keeps the list of all entries and the GUID index in step; the index holds only the last
        /// entry per GUID.
        /// </summary>
        private static void AddProject([NotNull] List<MsBuildProject> allProjects, [NotNull] Dictionary<Guid, MsBuildProject> projectsMap, [NotNull] SlnFileProject slnProject, [NotNull] MsBuildProject project)
        {
            allProjects.Add(project);
            projectsMap[slnProject.ProjectGuid] = project;
        }

        /// <summary>
        /// Example: projects A and B declaring one GUID yield a single error "Following projects
        /// have the same 'ProjectGuid': A, B". Entries with the empty GUID are never compared.
        /// </summary>
        private void RunDiagnostics([NotNull] MsBuildSolution solution)
        {
            // check ProjectGuid uniqueness
            var grouped = from x in solution.AllProjects
                          group x by x.SlnProject.ProjectGuid;
            foreach (var group in grouped)
            {
                var projectGuid = group.Key;
                if (projectGuid != Guid.Empty && group.Count() > 1)
                {
                    var builder = new StringBuilder();
                    builder.Append("Following projects have the same 'ProjectGuid': ");
                    builder.Append(string.Join(", ", group.Select(x => x.SlnProject.ProjectName)));
                    myConsumers.LogError(new MsBuildProjectLoadError(builder.ToString()));
                }
            }
        }
    }

    /// <summary>
    /// Maps a parsed solution's format version to its MaxPlatformVersion, or to null when the
    /// format is Unknown.
    /// </summary>
    public static class SlnFileExtensions
    {
        [CanBeNull]
        public static Version GetMaxPlatformVersion(
            [NotNull] this ISlnFile msBuildSolution)
        {
            var solutionFormatVersion = msBuildSolution.FormatVersion;
            if (solutionFormatVersion == SolutionFormatVersion.Unknown)
                return null;
            return solutionFormatVersion.MaxPlatformVersion;
        }
    }
}
