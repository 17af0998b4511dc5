// Stand-in for the solution's presenter of declared elements' descriptions (the language engine's, not rebuilt).
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Descriptions
{
  [SolutionComponent]
  public class DeclaredElementDescriptionPresenter : IDeclaredElementDescriptionPresenter
  {
  }
}
