// Stand-in for the platform's settings key of the solution hierarchy: the parent of the keys stored per solution.
namespace JetBrains.ProjectModel.Settings.Schema
{
  public class HierarchySettings
  {
  }
}
