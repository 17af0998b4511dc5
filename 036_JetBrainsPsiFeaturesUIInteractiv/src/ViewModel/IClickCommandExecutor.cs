/*
 * Declares a single method for running a click command.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel
{
  public interface IClickCommandExecutor
  {
    void ExecuteClickCommand();
  }
}
