/*
 * Exposes a signal raised when the builder's solution structure changes.
 */
using JetBrains.DataFlow;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public interface IBuilderSolutionStructureChangeTracker
  {
    ISimpleSignal Changed { get; }
  }
}
