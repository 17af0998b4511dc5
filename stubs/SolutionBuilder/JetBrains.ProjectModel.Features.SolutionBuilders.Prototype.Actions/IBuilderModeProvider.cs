// Stand-in for the platform's providers of a mode of building, each with the action that switches to it.
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Actions
{
  public interface IBuilderModeProvider
  {
    /// <summary>Sorts the providers' actions: the lower, the earlier.</summary>
    int Priority { get; }

    string Title { get; }

    UseMsbuildSolutionBuilderFlag Mode { get; }

    IActionDefWithId GetAction();
  }
}
