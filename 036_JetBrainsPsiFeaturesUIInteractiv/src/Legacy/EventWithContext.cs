/*
 * Bundles a build event with its project model container and, when present, its build session
 * project.
 */
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  internal struct EventWithContext
  {
    [CanBeNull] public BuildSessionProject BuildProject;
    [NotNull] public IProjectModelElement Container;
    [NotNull] public SolBuildEvent Event;
  }
}
