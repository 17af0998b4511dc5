/*
 * Wraps a fixed collection of occurrences as an occurrence-browser descriptor whose tree model
 * comes from its single occurrence section. Root nodes can be collapsed, and occurrences are not
 * merged.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.TreeModels;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class UsagesDescriptor : OccurrenceBrowserDescriptor
  {
    readonly ICollection<IOccurrence> myOccurrences;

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
        // The model comes from one section only, and the assert reports any other count. With zero
        // sections, FirstOrDefault returns null.
        Logger.Assert(OccurrenceSections.Count == 1, "OccurrenceSections.Count == 1");
        return OccurrenceSections.Select(section => section.Model).FirstOrDefault();
      }
    }
  }
}
