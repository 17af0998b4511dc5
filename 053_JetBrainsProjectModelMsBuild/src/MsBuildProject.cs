using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.ProjectModel.SolutionFileParser;
using JetBrains.Util;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild
{
  /// <summary>
  /// One entry of a loaded solution: its solution file entry, the evaluated MSBuild project when it
  /// loaded, how it loaded, and where it nests.
  /// </summary>
  public class MsBuildProject : IMsBuildProject
  {
    [CanBeNull] private readonly Project myProject;
    private readonly List<MsBuildProject> myChildProjects = new List<MsBuildProject>();

    public MsBuildProject([NotNull] SlnFileProject slnProject, [NotNull] MsBuildSolution solution, [CanBeNull] Project project,
      [CanBeNull] ISlnFile slnFile, MsBuildProjectKind kind)
    {
      SlnProject = slnProject;
      MsBuildSolution = solution;
      myProject = project;
      SlnFile = slnFile;
      Kind = kind;
    }

    [NotNull] public SlnFileProject SlnProject { get; }

    /// <summary>Null for a project file opened without a solution.</summary>
    [CanBeNull] public ISlnFile SlnFile { get; }

    public MsBuildProjectKind Kind { get; }

    [CanBeNull] public MsBuildProject ParentProject { get; private set; }

    [NotNull] public IList<MsBuildProject> ChildProjects => myChildProjects;

    public string ProjectName => SlnProject.ProjectName;

    public Guid ProjectGuid => SlnProject.ProjectGuid;

    public Guid ProjectTypeGuid => SlnProject.ProjectTypeGuid;

    public FileSystemPath ProjectLocation => SlnProject.GetLocation();

    public bool IsProjectLoaded => Kind == MsBuildProjectKind.Project;

    public MsBuildSolution MsBuildSolution { get; }

    IMsBuildSolution IMsBuildProject.MsBuildSolution => MsBuildSolution;

    /// <summary>Nests this project in the container, taking it out of the container it was in.</summary>
    public void AssignParent([NotNull] MsBuildProject container)
    {
      ParentProject?.myChildProjects.Remove(this);
      ParentProject = container;
      container.myChildProjects.Add(this);
    }

    /// <summary>The evaluated instance to build; null when no MSBuild project was loaded for the entry.</summary>
    [CanBeNull]
    public ProjectInstance GetProjectInstance([NotNull] BuildManager buildManager)
    {
      return myProject == null ? null : buildManager.GetProjectInstanceForBuild(myProject);
    }
  }
}
