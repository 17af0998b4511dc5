/*
 * Presents breakpoint occurrences in the tree. The constructor registers
 * PresentBreakpointOccurrence for BreakpointOccurrence values; that method sets rich text built
 * from the resolved breakpoint and adds a breakpoint icon. UpdateItem runs the base presentation
 * and then adds an empty icon if nothing set one, so that every row ends up with at least one
 * image.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Diagnostics;
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Features.Navigation.Debugger;
using JetBrains.UI.RichText;
using JetBrains.IDE;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints {
  public class BreakpointsWindowOccurrenceBrowserPresenter : OccurrenceBrowserPresenter {
    public BreakpointsWindowOccurrenceBrowserPresenter(ISolution solution, [NotNull] IOccurrenceBrowserPresenterContext occurrenceBrowserPresenterContext)
      : base(solution, occurrenceBrowserPresenterContext) {
      Present<BreakpointOccurrence>(PresentBreakpointOccurrence);
    }

    protected virtual void PresentBreakpointOccurrence(BreakpointOccurrence value, IPresentableItem item, TreeModelNode structureelement, PresentationState state) {
      ISolution solution = value.GetSolution().NotNull("value.GetSolution()");
      // Presentation must happen on the main thread; a call from any other thread fails this
      // assertion.
      solution.Locks.AssertMainThread();

      IProjectFile projectFile;
      // The text is built from the breakpoint as resolved by the synchronizer, which may be null
      // if it no longer resolves, and is marked non-localizable.
      item.RichText = BreakpointOccurrencePresenter.CreateOccurrenceRichText(
        solution.GetComponent<IBreakpointsSynchronizer>().GetValidFullBreakpoint(value.Breakpoint, false), solution,
        out projectFile).NON_LOCALIZABLE();

      item.Images.Add(OccurrencePresentationUtil.GetBreakpointIcon(value.Breakpoint));
    }

    public override void UpdateItem(object value, TreeModelNode structureElement, IPresentableItem item, PresentationState state) {
      base.UpdateItem(value, structureElement, item, state);

      // Items presented by the base without an image get the empty icon.
      if (item.Images.Count == 0) {
        item.Images.Add(PsiServicesThemedIcons.Empty.Id);
      }
    }
  }
}
