// Stand-in for the platform's record of a build session: its solution, target and outcome, and the build events of each
// project and of none.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public class BuildSession
  {
    public BuildSession(FileSystemPath solutionFile, ISolution solution, IBuildSessionTarget target, FileSystemPath[] projectFiles,
      string configuration, string platform, bool succeeded, bool hasCancelled)
    {
      SolutionFile = solutionFile;
      Target = target;
      Configuration = configuration;
      Platform = platform;
      Succeeded = succeeded;
      HasCancelled = hasCancelled;
    }

    public FileSystemPath SolutionFile { get; }

    public IBuildSessionTarget Target { get; }

    public string Configuration { get; }

    public string Platform { get; }

    public bool Succeeded { get; }

    public bool HasCancelled { get; }

    public IList<BuildSessionProject> Projects { get; } = new List<BuildSessionProject>();

    /// <summary>The events of no project.</summary>
    public IList<SolBuildEvent> BuildEventsNonProject { get; } = new List<SolBuildEvent>();
  }
}
