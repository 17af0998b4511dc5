/*
 * Offers the grouping choices for the breakpoints tree browser, and applies only when the
 * browser's descriptor is a BreakpointsBrowserDescriptor. The same static array of four groupings
 * is returned on every call: no grouping, by file, by directory then file, and by project
 * structure.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.MelbeTra.Feature.Services.Tree;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints
{
  [ShellFeaturePart(Instantiation.DemandAnyThreadSafe)]
  public class BreakpointGroupingProvider : OccurrenceBrowserGroupingProvider
  {
    private static readonly TreeModelGrouping<IOccurrence>[] ourGroupoing = new TreeModelGrouping<IOccurrence>[]
    {
      new TreeModelGrouping<IOccurrence>(GroupingStrings.None),
      new TreeModelGrouping<IOccurrence>(GroupingStrings.File, new ITreeGroupProvider<IOccurrence>[] { new ProjectFileGroupProvider() }),
      new TreeModelGrouping<IOccurrence>(GroupingStrings.DirectoryAndFile, new ITreeGroupProvider<IOccurrence>[] { new DirectoryGroupProvider(), new ProjectFileGroupProvider() }),
      new TreeModelGrouping<IOccurrence>(GroupingStrings.ProjectStructure, new ITreeGroupProvider<IOccurrence>[] { new ProjectStructureProvider() })
    };


    public override bool IsApplicable(TreeModelBrowserDescriptorBase descriptor)
    {
      return descriptor is BreakpointsBrowserDescriptor;
    }

    public override ICollection<TreeModelGrouping<IOccurrence>> GetGroupings(TreeModelBrowserDescriptorBase descriptor)
    {
      // The shared array is returned as is, so callers receive the same instance each time.
      return ourGroupoing;
    }
  }
}
