// Stand-in for the platform's name of a solution: its file's name without the extension.
namespace JetBrains.ProjectModel
{
  public static class SolutionNameEx
  {
    extension(ISolution solution)
    {
      public string Name => (solution as Impl.SolutionElement)?.Location.NameWithoutExtension;
    }
  }
}
