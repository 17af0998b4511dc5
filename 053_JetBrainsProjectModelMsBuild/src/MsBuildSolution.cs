using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.SolutionFileParser;
using JetBrains.Util;
using Microsoft.Build.Evaluation;

namespace JetBrains.ProjectModel.MsBuild
{
  /// <summary>
  /// A solution (or a project file opened alone) as it was loaded: its root projects, with the
  /// nested ones under them, and the MSBuild collection that evaluated them.
  /// </summary>
  public class MsBuildSolution : IMsBuildSolution
  {
    private readonly List<MsBuildProject> myRootProjects;
    [CanBeNull] private readonly ISlnFile mySlnFile;

    public MsBuildSolution([NotNull] ProjectCollection projectCollection, [NotNull] FileSystemPath location,
      [NotNull] List<MsBuildProject> rootProjects, [CanBeNull] ISlnFile slnFile)
    {
      ProjectCollection = projectCollection;
      Location = location;
      myRootProjects = rootProjects;
      mySlnFile = slnFile;
    }

    [NotNull] public FileSystemPath Location { get; }

    [NotNull] public IList<MsBuildProject> RootProjects => myRootProjects;

    /// <summary>The root projects and all projects nested in them, parents before children.</summary>
    [NotNull]
    public IEnumerable<MsBuildProject> AllProjects => myRootProjects.SelectMany(WithNested);

    private static IEnumerable<MsBuildProject> WithNested(MsBuildProject project) =>
      new[] {project}.Concat(project.ChildProjects.SelectMany(WithNested));

    /// <summary>The solution file's format; unknown for a project file opened alone.</summary>
    public SolutionFormatVersion Version => mySlnFile == null ? SolutionFormatVersion.Unknown : mySlnFile.FormatVersion;

    public ProjectCollection ProjectCollection { get; }

    public IMsBuildProject GetProjectByGuid(Guid targetProjectGuid) =>
      AllProjects.FirstOrDefault(project => project.ProjectGuid == targetProjectGuid);

    public IMsBuildProject GetProjectByLocation(FileSystemPath targetProjectLocation) =>
      AllProjects.FirstOrDefault(project => project.ProjectLocation == targetProjectLocation);
  }
}
