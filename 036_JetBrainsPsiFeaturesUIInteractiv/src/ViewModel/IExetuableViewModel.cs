/*
 * Declares a view model that can be run with one parameterless call.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel
{
  public interface IExetuableViewModel
  {
    void Execute();
  }
}
