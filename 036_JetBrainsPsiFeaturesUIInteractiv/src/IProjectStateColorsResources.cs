/*
 * Declares a set of WPF colors, one for each project build state, such as failed, warnings,
 * skipped and the gray transitions.
 */
using System.Windows.Media;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  public interface IProjectStateColorsResources
  {
    Color Green { get; }

    Color Failed { get; }

    Color Warnings { get; }

    Color Skipped { get; }

    Color SkippedDisabled { get; }

    Color White { get; }

    Color Gray { get; }

    Color Black { get; }

    Color GrayToSkip { get;}
    Color GrayToBuild { get; }
  }
}
