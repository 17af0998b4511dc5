using System.Collections.Generic;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ViewModel
{
  /// <summary>
  /// A snapshot of the stacked progress bar: its segments in the order they are drawn.
  /// </summary>
  public class SmartProgress
  {
    public SmartProgress(IList<BuildProgressItemViewModel> items)
    {
      Items = items;
    }

    public IList<BuildProgressItemViewModel> Items { get; }
  }
}
