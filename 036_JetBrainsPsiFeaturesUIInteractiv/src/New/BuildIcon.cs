/*
 * Lists the icon states a project build node can show, including running with errors or warnings.
 */
namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public enum BuildIcon
  {
    None,
    Running,
    Green,
    Failed,
    Warnings,
    Skipped,
    SkippedDisabled,
    White,
    Gray,
    Black,
    GrayToSkip,
    GrayToBuild,
    RunningWithErrors,
    RunningWithWarnings,
  }
}
