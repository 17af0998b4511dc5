// Stand-in for the incremental builder's graph of projects: the state of each project in it.
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Model
{
  public class ProjectsGraphState
  {
    private readonly Dictionary<IProject, ProjectStateViewModel> myStates;

    public ProjectsGraphState(IEnumerable<ProjectStateViewModel> states)
    {
      myStates = states.ToDictionary(state => state.Project);
    }

    /// <summary>The state of the project; null for a project not in the graph.</summary>
    public ProjectStateViewModel GetState(IProject project) => myStates.TryGetValue(project, out var state) ? state : null;

    public IEnumerable<ProjectStateViewModel> AllStates => myStates.Values;
  }
}
