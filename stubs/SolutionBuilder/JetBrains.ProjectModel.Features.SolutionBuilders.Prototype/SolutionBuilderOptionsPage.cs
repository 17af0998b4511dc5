// Stand-in for the platform's options page of the solution builder: the id under which its child pages stand.
namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype
{
  public static class SolutionBuilderOptionsPage
  {
    public const string PID = "SolutionBuilderGeneralOptionsPage";
  }
}
