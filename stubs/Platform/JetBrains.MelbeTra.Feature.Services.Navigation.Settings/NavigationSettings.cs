// Stand-in for the product's navigation settings of a solution (read by the browsers that the host draws).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Settings
{
  [SolutionComponent]
  public class NavigationSettings
  {
  }
}
