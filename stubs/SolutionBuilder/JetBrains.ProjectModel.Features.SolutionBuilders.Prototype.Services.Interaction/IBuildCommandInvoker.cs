// Stand-in for the platform's invoker of the IDE's own build and cancel commands.
namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Interaction
{
  public interface IBuildCommandInvoker
  {
    void InvokeBuildCommand();

    void InvokeCancelCommand();
  }
}
