/*
 * Exposes a signal raised when the builder tree changes.
 */
using JetBrains.DataFlow;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public interface IBuilderTreeChangeTracker
  {
    ISimpleSignal Changed { get; }
  }
}
