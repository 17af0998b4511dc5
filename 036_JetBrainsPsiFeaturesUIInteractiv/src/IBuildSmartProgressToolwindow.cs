/*
 * Declares an internal interface for showing the smart progress tool window.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  internal interface IBuildSmartProgressToolwindow
  {
    void Show(bool activate = false);
  }
}
