// Stand-in for the platform's project of a build request, with the state of its build and the events it logged.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.BuildEvents;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public class SolutionBuilderRequestProject
  {
    public SolutionBuilderRequestProject(Lifetime lifetime, IProject project)
    {
      Project = project;
      State = new Property<BuildRunState>(lifetime, "SolutionBuilderRequestProject.State");
      BuildEvents = new ListEvents<BuildEvent>(lifetime, "SolutionBuilderRequestProject.BuildEvents");
    }

    public IProject Project { get; }

    public IProperty<BuildRunState> State { get; }

    /// <summary>The project's file.</summary>
    public FileSystemPath ProjectFilePath => Project.ProjectFileLocation;

    public IProperty<bool> HasErrors { get; } = new Property<bool>("SolutionBuilderRequestProject.HasErrors");

    public IProperty<bool> Suceeded { get; } = new Property<bool>("SolutionBuilderRequestProject.Suceeded");

    public ListEvents<BuildEvent> BuildEvents { get; }

    /// <summary>Fires each error the project's build logs.</summary>
    public Signal<ISolutionBuilderEvent> BuildErrorSignal { get; } = new Signal<ISolutionBuilderEvent>();
  }
}
