/*
 * Keeps a live tree of breakpoint occurrences for a breakpoints tool window in step with the
 * debugger's breakpoints. The constructor builds the presenter, a tree model that sorts with
 * BreakpointsOccurrenceSorter and accepts only BreakpointOccurrence values, and an item set
 * guarded by RwLock that the model reads as its items. After the caches finish their initial
 * update, each period in which Visible is true runs InitDataFlow under a read lock, which
 * subscribes to the add and remove events of the VS breakpoint synchronizer. OnAddRemove then
 * edits the item set under the solution read lock and the RwLock write lock. Preview and
 * navigation are specialised for breakpoint occurrences and fall back to the base class otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.BindableLinq.Collections;
using JetBrains.Application.UI.BindableLinq.Extensions;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Collections;
using JetBrains.Util.DataStructures.Collections;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Navigation;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.Settings;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.CodePreview;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.dataStructures;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints {
  public class BreakpointsBrowserDescriptor : LiveTreeModelBrowserDescriptor {
    private static readonly ILogger ourLog = Logger.GetLogger(typeof(BreakpointsBrowserDescriptor));
    private readonly RichTextLiveTreeModel myModel;
    private readonly StructuredPresenter<TreeModelNode, IPresentableItem> myPresenter;
    /// <summary>
    /// Item set backing the tree model; it compares by reference, so two distinct occurrence
    /// objects for the same breakpoint are both kept, and all reads and writes go through RwLock.
    /// </summary>
    private readonly BindableSetCollectionWithoutIndexTracking<object> myItems;
    private readonly NavigationSettings myNavigationSettings;
    /// <summary>
    /// Resolves descriptors to full breakpoint information on add, remove and preview; a null
    /// result means the breakpoint is left out.
    /// </summary>
    private readonly IBreakpointsSynchronizer myBreakpoints;

    [NotNull]
    public IProperty<bool> Visible { get; }

    public override TreeModel Model => myModel;
    public LiveTreeModel LiveModel => myModel;

    public override string ContextMenuID => "BreakpointsDescriptor.ContextMenu";
    public override string ActionBarID => "Breakpoints.ActionBar";

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter {
      get { return myPresenter; }
    }

    public BreakpointsBrowserDescriptor([NotNull] ISolution solution, [NotNull] IProperty<bool> visible) : base(solution) {
      myNavigationSettings = solution.GetComponent<NavigationSettings>();
      myBreakpoints = solution.GetComponent<IBreakpointsSynchronizer>();

      var context = new OccurrenceBrowserPresenterContext(
        solution.GetComponent<JetBrains.Application.UI.Components.Theming.ITheming>(),
        solution.GetComponent<OccurrenceInformationManager>());

      myPresenter = new BreakpointsWindowOccurrenceBrowserPresenter(solution, context);

      Visible = visible;

      // The model, the item set and the visibility subscription all live on the descriptor's
      // lifetime, which ends when LifetimeDefinition is terminated.
      var lifetime = LifetimeDefinition.Lifetime;
      var factory = Shell.Instance.GetComponent<IFreeThreadedThrottlingGroupingEventFactory>();
      // The filter lambda makes the model take only BreakpointOccurrence items, and the sorter
      // orders them by line after the default ordering.
      myModel = new RichTextLiveTreeModel(lifetime, RwLock, solution.Locks,
        factory,
        myPresenter,
        OccurrenceReferenceHash.Instance,
        new BreakpointsOccurrenceSorter(),
        null,
        o => o is BreakpointOccurrence,
        null);

      myItems = new BindableSetCollectionWithoutIndexTracking<object>(Enumerable.Empty<IOccurrence>(), RwLock.ReadLock, RwLock.WriteLock, ReferenceEqualityComparer<object>.Default).WithLifetime(lifetime);
      myModel.Items = myItems;

      // Data flow starts only after the initial cache update, and then once for each period in
      // which Visible is true; each period gets its own lifetime lt, and InitDataFlow runs or is
      // queued under a read lock.
      solution.GetPsiServices().CachesState.IsInitialUpdateFinished.WhenTrueOnce(lifetime, () =>
      {
        Visible.WhenTrue(lifetime, lt => solution.Locks.ExecuteOrQueueReadLock(lt, "BreakpointsBrowserDescriptor.InitDataFlow", () => InitDataFlow(solution, lt)));
      });
    }

    public override bool QuickSearchSupported { get { return true; } }

    public override bool ExpandNodeInitially(TreeModelNode modelNode) {
      return true;
    }

    private void InitDataFlow(ISolution solution, Lifetime lifetime) {
      var manager = solution.GetComponent<VsBreakpointsSynchronizer>();

      // When the visibility lifetime ends, the item set is emptied under the write lock, so a
      // hidden window holds no occurrences.
      lifetime.OnTermination(() => { using (RwLock.WriteLock.Using()) { myItems.Clear(); } });

      // Each add or remove first takes the solution read lock and hands OnAddRemove to
      // CommitAllDocumentsAsync, so the item set is edited from that callback rather than directly
      // inside the event.
      manager.All.AddRemove.Advise(lifetime, args => {
          using (mySolution.Locks.UsingReadLock())
            mySolution.GetPsiServices().Files.CommitAllDocumentsAsync(() => OnAddRemove(args));
        }
      );
    }

    /// <summary>
    /// Locks are taken in a fixed order: the solution read lock, then the RwLock write lock, then
    /// the universal compilation context if none is set.
    /// </summary>
    private void OnAddRemove(AddRemoveEventArgs<IVsBreakpointDescriptor> args) {
      using (mySolution.Locks.UsingReadLock()) {
        using (RwLock.WriteLock.Using()) {
          using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet()) {
            if (args.IsAdding) {
              // An added breakpoint becomes an occurrence only when it resolves to non-null
              // information; otherwise the add is ignored.
              var info = myBreakpoints.GetValidFullBreakpoint(args.Value, true);
              if (info != null) {
                var occurrence = new BreakpointOccurrence(mySolution, args.Value, info);
                myItems.Add(occurrence);
              }
            }
            else if (args.IsRemoving) {
              // Removal compares resolved information, not descriptors: every occurrence whose
              // breakpoint resolves to the same object (by ==) as the removed one is collected,
              // then removed in a second loop so the set is not changed while it is enumerated. If
              // the removed one resolves to null, occurrences that also resolve to null are
              // removed as well.
              var removeElms = new FrugalLocalList<IOccurrence>();
              foreach (var occ in myItems.OfType<BreakpointOccurrence>()) {
                if (myBreakpoints.GetValidFullBreakpoint(occ.Breakpoint, false) == myBreakpoints.GetValidFullBreakpoint(args.Value, false))
                  removeElms.Add(occ);
              }
              foreach (var occ in removeElms) {
                myItems.Remove(occ);
              }
            }
          }
        }
      }
    }

    public override LiveTreeGroupModel<object> TreeModel {
      get { return myModel; }
    }


    protected override void ShowPreviewForEnvoy(ICodePanelPreviewControl panel, IOccurrence occurrence, IProjectFile projectFile, List<DocumentModel.DocumentRange> documentRanges) {
      var br = occurrence as BreakpointOccurrence;
      if (br != null) {
        var bp = myBreakpoints.GetValidFullBreakpoint(br.Breakpoint, false);
        if (bp == null) {
          return;
        }

        var line = bp.FileLine;
        var document = projectFile.GetDocument();
        var startOffset = document.GetLineStartDocumentOffset(line);
        var endOffset = document.GetLineEndDocumentOffsetNoLineBreak(line);

        DocumentModel.DocumentRange documentRange = new DocumentModel.DocumentRange(ref startOffset, ref endOffset);
        panel.Show(projectFile, new List<DocumentModel.DocumentRange> { documentRange });
      }
      else {
        base.ShowPreviewForEnvoy(panel, occurrence, projectFile, documentRanges);
      }
    }

    /// <summary>
    /// The occurrence navigates itself inside the universal compilation context, then the base
    /// Navigate runs as well and its result is returned; nodes without an occurrence go only to the
    /// base.
    /// </summary>
    public override bool Navigate(TreeModelNode node, JetBrains.Application.UI.PopupLayout.PopupWindowContextSource windowContext, bool transferFocus, TabOptions options = TabOptions.Default) {
      var occurrence = node.DataValue as IOccurrence;

      if (occurrence != null) {
        using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet()) {
          occurrence.Navigate(Solution, windowContext, transferFocus, options);
        }
      }
      return base.Navigate(node, windowContext, transferFocus, options);
    }

    /// <summary>
    /// Accepts every BreakpointOccurrence, plus anything the base class accepts.
    /// </summary>
    public override bool AcceptOccurrence(object value) {
      if (value is BreakpointOccurrence) {
        return true;
      }
      return base.AcceptOccurrence(value);
    }
  }
}
