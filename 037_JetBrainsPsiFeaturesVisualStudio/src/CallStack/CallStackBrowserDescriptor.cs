/*
 * Shows the debugger call stack as a live tree. A bindable set of stack frames is filled from
 * StackFramesOccurrencesProvider while the debugger is in break mode. Debug mode changes and the
 * window becoming visible fire a throttled refresh, which clears and refills the set under the
 * solution read lock and the model write lock. A change of the active physical stack range only
 * redraws the nodes of the old and new frames. Selecting a frame previews its document range in a
 * code panel, and navigating opens the frame's source before the base navigation runs.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.UI.PreviewControls.EventsBased;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.BindableLinq.Collections;
using JetBrains.Application.UI.BindableLinq.Extensions;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Collections;
using JetBrains.Util.DataStructures.Collections;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.MelbeTra.Feature.Services.resources;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.CodePreview;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.dataStructures;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public class
    CallStackBrowserDescriptor : LiveTreeModelBrowserDescriptor
  {
    private readonly RichTextLiveTreeModel myModel;
    private readonly StructuredPresenter<TreeModelNode, IPresentableItem> myPresenter;
    private static readonly ILogger ourLog = Logger.GetLogger(typeof(CallStackBrowserDescriptor));

    public LiveTreeModel LiveModel => myModel;

    public override TreeModel Model => myModel;

    public IProperty<bool> Visible { get; }

    public override string ContextMenuID => CallStackContextMenu.ContextMenuId;

    public override string ActionBarID { get; } = "CallStack.ActionBar";

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter => myPresenter;

    public CallStackBrowserDescriptor(ISolution solution, IProperty<bool> visible)
      : base(solution)
    {
      Visible = visible;

      var lifetime = LifetimeDefinition.Lifetime;

      // This one lock guards both the model and the items set, and every change below takes its
      // WriteLock.
      var rwlock = TreeLocks.CreateModelLock(solution.Locks);

      var occurrenceBrowserPresenterContext = new OccurrenceBrowserPresenterContext(
        solution.GetComponent<ITheming>(),
        solution.GetComponent<OccurrenceInformationManager>());

      myPresenter = new CallStackWindowOccurrenceBrowserPresenter(solution, occurrenceBrowserPresenterContext);

      var threadingGroupingEventFactory = Shell.Instance.GetComponent<IFreeThreadedThrottlingGroupingEventFactory>();
      // Items are compared by reference, so GetNodes finds a frame's nodes only through the same
      // object that is held in items.
      myModel = new RichTextLiveTreeModel(lifetime, rwlock, solution.Locks,
        threadingGroupingEventFactory, myPresenter, ReferenceEqualityComparer<object>.Default, null, null,
        o => true, null);

      // The set starts empty and is filled only by the refresh event created below.
      var items = new BindableSetCollectionWithoutIndexTracking<object>(
        EmptyList<IOccurrence>.Enumerable, rwlock.ReadLock, rwlock.WriteLock, ReferenceEqualityComparer<object>.Default)
        .WithLifetime(lifetime);

      myModel.Items = items;

      var stackManager = solution.GetComponent<GotoCallStackManager>();
      // Incoming firings are grouped over 50 ms, so several quick mode changes lead to a single
      // rebuild.
      var refreshGroupingEvent = solution.Locks.GroupingEvents.CreateEvent(lifetime,
	  "StackFramesToolWindowDescriptor.Refresh",
        50.Milliseconds(), Rgc.Guarded,
        () =>
        {
          if (!Visible.Value)
            return;

          using (solution.Locks.UsingReadLock())
          using (rwlock.WriteLock.Using())
          {
            // Because the set is cleared first, leaving break mode or a null result from the
            // provider leaves the list empty.
            items.Clear();

            if (stackManager.IsBreak.Value)
            {
              ourLog.Verbose("Gathering actual frame information");

              var stackFrames = solution.GetComponent<StackFramesOccurrencesProvider>().CreateStackFrames();
              if (stackFrames != null)
                items.AddRange(stackFrames);
            }
            else
              ourLog.Verbose("exiting break mode, clear call stack items.");
          }
        });

      // Each debug mode change only requests a refresh through the grouping event; it does not
      // rebuild directly.
      stackManager.DbgModeChanged.FlowInto(lifetime, refreshGroupingEvent.Incoming);

      // This handler never adds or removes items; it only refreshes the presentation of existing
      // frame nodes.
      stackManager.ActivePsysicalStackRange.Change.Advise_HasNew(lifetime, args =>
      {
        if (!Visible.Value)
          return;

        // The solution read lock is taken before the model write lock here, the same order the
        // refresh action uses.
        solution.Locks.ExecuteOrQueueReadLock(lifetime, "CallStackDescriptor.ActivePsysicalStackRange",
          () =>
          {
            using (rwlock.WriteLock.Using())
            {
              var newModel = (RichTextLiveTreeModel) LiveModel;
              // With no old value this falls back to New, but the search at 127 runs only when
              // HasOld is true.
              var old = args.HasOld ? args.Old : args.New;
              var framesToUpdate = new FrugalLocalList<StackFrame>();

              // A default range is skipped, so no frame is looked up for it.
              if (args.HasOld && !Equals(args.Old, default(PsysicalStackRange)))
              {
                // Example: moving from one frame to another finds both frame objects, and both
                // nodes are redrawn so the presenter shows the new active frame.
                var oldFrame = items.OfType<StackFrame>()
                  .FirstOrDefault(sf => Equals(sf.PsysicalRange, old));

                if (oldFrame != null)
                  framesToUpdate.Add(oldFrame);
              }

              if (args.HasNew && !Equals(args.New, default(PsysicalStackRange)))
              {
                var newFrame = items.OfType<StackFrame>()
                  .FirstOrDefault(sf => Equals(sf.PsysicalRange, args.New));

                if (newFrame != null)
                  framesToUpdate.Add(newFrame);
              }

              foreach (var stackFrame in framesToUpdate)
              {
                // One frame may be shown by several nodes, and each of them is updated.
                foreach (var node in newModel.GetNodes(stackFrame))
                  newModel.UpdateItem(node);
              }
            }
          });
      });
      refreshGroupingEvent.Outgoing.LogFirings(lifetime, ourLog);
      // Fills the list once at construction; if the window is not yet visible the action returns
      // early.
      refreshGroupingEvent.FireIncoming();
      // Fires again each time Visible turns true, so a list left stale while hidden is rebuilt.
      Visible.Change.Advise_When(lifetime, true, () =>
      {
        refreshGroupingEvent.FireIncoming();
      });
    }

    public override LiveTreeGroupModel<object> TreeModel => myModel;

    public override void PreviewUpdate(IPreviewControl previewControl, TreeModelNode modelNode)
    {
      // Null modelNode is sent when selection is cleared
      if (modelNode == null) return;
      // A control of another type makes this cast throw; the null check only covers a null
      // control.
      var panel = (ICodePanelPreviewControl) previewControl;
      if (panel == null)
        return;

      // Any missing piece found by TryShowPreview falls back to the default message.
      if (!TryShowPreview(modelNode, panel))
        panel.ShowDefaultMessage();
    }

    /// <summary>
    /// Returns false at the first missing part: no StackFrame, no StackFrameOccurrence, no document
    /// range, or no valid project file.
    /// </summary>
    private static bool TryShowPreview(TreeModelNode modelNode, ICodePanelPreviewControl panel)
    {
      var stackFrame = modelNode.DataValue as StackFrame;
      if (stackFrame == null)
        return false;

      var occurrence = stackFrame.Occurrence as StackFrameOccurrence;
      if (occurrence == null)
        return false;

      if (!occurrence.DocumentRange.HasValue)
        return false;

      var documentRange = occurrence.DocumentRange.Value;
      var file = occurrence.TryGetValidProjectFile();
      if (file == null)
        return false;

      // The frame's own range is both the shown text range and the single highlighted range.
      panel.Show(documentRange.TextRange, file, new List<DocumentRange> {documentRange}, true);

      return true;
    }

    /// <summary>
    /// For a frame with an occurrence, opens its source under a universal compilation context when
    /// none is set; the base navigation runs in every case and its result is returned.
    /// </summary>
    public override bool Navigate(TreeModelNode node, PopupWindowContextSource windowContext, bool transferFocus,
      TabOptions options = TabOptions.Default)
    {
      var stackFrame = node.DataValue as StackFrame;
      if (stackFrame != null)
      {
        if (stackFrame.Occurrence != null)
          using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet())
            stackFrame.Navigate(Solution);
      }

      return base.Navigate(node, windowContext, transferFocus, options);
    }

    /// <summary>
    /// A StackFrameOccurrence is accepted only if it can navigate; any other value is decided by
    /// the base class.
    /// </summary>
    public override bool AcceptOccurrence(object value)
    {
      var occurrence = value as StackFrameOccurrence;
      if (occurrence != null)
        return occurrence.CanNavigate();

      return base.AcceptOccurrence(value);
    }

    public override bool QuickSearchSupported
    {
      get { return true; }
    }
  }
}
