/*
 * Lets a subscriber refresh project icons from the per-project build view model dictionary.
 */
using JetBrains.DataFlow;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public interface IBuilderProjectIconsSubscriber
  {
    void Refresh(DictionaryEvents<IProject, ProjectBuildViewModelData> viewModels);
  }
}
