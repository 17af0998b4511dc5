/*
 * Describes an occurrence browser over a fixed collection of occurrences, loaded once in the
 * constructor, with collapsible root nodes and merging turned off.
 */
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Util.Logging;
using System.Linq;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  public class UsagesDescriptor : OccurrenceBrowserDescriptor
  {
    private readonly ICollection<IOccurrence> myOccurrences;

    public UsagesDescriptor(ISolution solution, ICollection<IOccurrence> occurrences)
      : base(solution)
    {
      myOccurrences = occurrences;
      SetResults(occurrences, null, true);

      RootNodesCollapsable = true;
      MergeOccurrences = false;
    }

    public override TreeModel Model
    {
      get
      {
        // Expects exactly one occurrence section and returns that section's tree model, or the
        // default value when there are no sections.
        Logger.Assert(OccurrenceSections.Count == 1, "OccurrenceSections.Count == 1");

        return OccurrenceSections.Select(section => section.Model).FirstOrDefault();
      }
    }
  }
}
