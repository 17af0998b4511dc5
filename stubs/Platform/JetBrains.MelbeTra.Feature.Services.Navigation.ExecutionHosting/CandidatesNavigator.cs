// Stand-in for the navigation engine's navigator to one of several candidates (an engine, not rebuilt).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ExecutionHosting
{
  [SolutionComponent]
  public class CandidatesNavigator
  {
  }
}
