// Stand-in for the navigation engine's navigator of the links of an active text (an engine, not rebuilt).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.UI.ActiveText
{
  [SolutionComponent]
  public class LinkNavigator
  {
  }
}
