/*
 * Turns the per-project build icons into the data for a segmented progress bar. Refresh counts how
 * many projects show each icon, and CreateProgressItems walks a fixed icon order, giving one item
 * for each icon that occurs, with its color and its share of all projects. The finished list is
 * published by replacing the value of the SmartProgress property. The icon order is built once in
 * the constructor by reversing GetSortedIcons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ViewModel;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  [SolutionComponent]
  public class BuilderSmartProgressManager : IBuilderProjectIconsSubscriber
  {
    private readonly ProjectStateColorHolder myProjectStateColorHolder;
    private readonly ISmartProgressClickHandler myHandler;
    /// <summary>
    /// Icon order used for the progress items: GetSortedIcons reversed, so None comes first, then
    /// GrayToBuild, Black, Running and so on, ending with White.
    /// </summary>
    private List<BuildIcon> mySortedIcons;

    public BuilderSmartProgressManager( Lifetimes.Lifetime lifetime, ProjectStateColorHolder projectStateColorHolder, ISmartProgressClickHandler handler)
    {
      myProjectStateColorHolder = projectStateColorHolder;
      myHandler = handler;

      mySortedIcons = GetSortedIcons().ToList();
      // The reversal is in place, so the list must be materialized by ToList first; the reversed
      // order decides the left-to-right order of the segments.
      mySortedIcons.Reverse();
      SmartProgress = new Property<SmartProgress>(lifetime, "BuilderSmartProgressManager::SmartProgress");
    }

    public IProperty<SmartProgress> SmartProgress { get; }

    public void Refresh(DictionaryEvents<IProject, ProjectBuildViewModelData> icons)
    {
      // Maps each icon to the number of projects currently showing it; an icon no project uses
      // gets no entry at all.
      var res = new Dictionary<BuildIcon, int>();
      foreach (var icon in icons)
      {
        var ic = icon.Value.IconForColor;
        // The first project with an icon adds the key with count 1 and later ones increment it;
        // for example, three Green projects and one Failed project give {Green: 3, Failed: 1}.
        if (!res.TryGetValue(ic, out var val))
          res[ic] = 1;
        else res[ic]++;
      }

      var progressItems = CreateProgressItems(res);
      SmartProgress.Value = new ViewModel.SmartProgress(progressItems);
    }

    private List<BuildProgressItemViewModel> CreateProgressItems(Dictionary<BuildIcon, int> res)
    {
      var result = new List<BuildProgressItemViewModel>();
      // Sum of all counts. With {Green: 3, Failed: 1} this is 4, giving fractions 0.75 and 0.25.
      // An empty dictionary gives 0, but then no icon is found below, so no division happens.
      var totalProjects = res.Sum(x => x.Value);
      foreach (var icon in mySortedIcons)
      {
        // Icons absent from the counts are skipped, and icons not in mySortedIcons are never
        // emitted, so the fractions sum to 1 only when every counted icon is in that list.
        if (!res.TryGetValue(icon, out var val)) continue;
        var color = GetColor(icon);
        // Only the Running icon marks its segment as running; every item shares the same click
        // handler.
        result.Add(new BuildProgressItemViewModel(color, val / (double)totalProjects, icon ==BuildIcon.Running, myHandler));
      }
      return result;
    }

    /// <summary>
    /// Maps an icon to its color from the color holder; None and Black share the black color, and
    /// Running and White share the white one. Any other value throws.
    /// </summary>
    private Color GetColor(BuildIcon icon)
    {
      switch (icon)

      {
        case BuildIcon.None:
          return myProjectStateColorHolder.Black.Value;
        case BuildIcon.Running:
          return myProjectStateColorHolder.White.Value;
        case BuildIcon.Green:
          return myProjectStateColorHolder.Green.Value;
        case BuildIcon.Failed:
          return myProjectStateColorHolder.Failed.Value;
        case BuildIcon.Warnings:
          return myProjectStateColorHolder.Warnings.Value;
        case BuildIcon.Skipped:
          return myProjectStateColorHolder.Skipped.Value;
        case BuildIcon.SkippedDisabled:
          return myProjectStateColorHolder.SkippedDisabled.Value;
        case BuildIcon.White:
          return myProjectStateColorHolder.White.Value;
        case BuildIcon.Gray:
          return myProjectStateColorHolder.Gray.Value;
        case BuildIcon.Black:
          return myProjectStateColorHolder.Black.Value;
        case BuildIcon.GrayToSkip:
          return myProjectStateColorHolder.GrayToSkip.Value;
        case BuildIcon.GrayToBuild:
          return myProjectStateColorHolder.GrayToBuild.Value;
        default:
          throw new ArgumentOutOfRangeException(nameof(icon), icon, null);
      }
    }

    /// <summary>
    /// Base segment order, reversed in the constructor; to move a segment, reorder these lines.
    /// </summary>
    private static IEnumerable<BuildIcon> GetSortedIcons()
    {
      yield return BuildIcon.White;
      yield return BuildIcon.SkippedDisabled;
      yield return BuildIcon.Skipped;
      yield return BuildIcon.Gray;
      yield return BuildIcon.GrayToSkip;
      yield return BuildIcon.Green;
      yield return BuildIcon.Warnings;
      yield return BuildIcon.Failed;
      yield return BuildIcon.Running;
      yield return BuildIcon.Black;
      yield return BuildIcon.GrayToBuild;
      yield return BuildIcon.None;
    }
  }
}
