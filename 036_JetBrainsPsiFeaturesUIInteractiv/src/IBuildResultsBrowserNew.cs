/*
 * Declares an internal interface for showing build results, with optional activation.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  internal interface IBuildResultsBrowserNew
  {
    void Show(bool activate = false);
  }
}
