/*
 * Exposes a signal raised when the smart progress element is clicked.
 */
using JetBrains.DataFlow;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public interface ISmartProgressClickHandler
  {
    ISimpleSignal Clicked { get; }
  }
}
