/*
 * Collects the visible output of a prediction run, adornments and highlightings, into a tree of
 * containers: nested batches, one loop container per loop statement, and step-into containers.
 * AddAllAdornments and AllHighlightings flatten the tree recursively, and Clear empties it the
 * same way. Each child shares its parent's factory, update signal and CurrentCodeContainer. That
 * shared holder names the step-into container currently shown, and only that step-into container
 * reports its own entries.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;
using System.Linq;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  internal abstract class PredictiveDebuggerContainer : IPredictiveEvaluationContainer
  {
    [NotNull, ItemNotNull] private readonly List<IAdornment> myAdornments = new();
    [NotNull, ItemNotNull] private readonly List<HighlightInfo> myHighlightings = new();
    [NotNull] private readonly Dictionary<ILoopStatement, PredictiveLoopAdornmentsContainer> myLoops = new();
    [NotNull] private readonly List<PredictiveBatchContainer> myBatches = new();
    [NotNull] private readonly List<PredictiveIntoDebuggerContainer> myIntos = new();
    [NotNull] private readonly CurrentCodeContainer myCurrentCodeContainer;

    [NotNull] private readonly ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> myUpdateAdornmentsSignal;
    /// <summary>
    /// The top-level container passes null here.
    /// </summary>
    [CanBeNull] protected readonly PredictiveDebuggerContainer Parent;
    [NotNull] private readonly PredictiveAdornmentFactory myFactory;

    /// <summary>
    /// Holds at most one stop warning. SetStopWarn replaces it, and it is listed right after the
    /// regular adornments.
    /// </summary>
    [CanBeNull] protected IAdornment StopAdornment { get; set; }

    protected PredictiveDebuggerContainer(ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> updateAdornmentsSignal,
      PredictiveAdornmentFactory factory, CurrentCodeContainer currentCodeContainer,
      [CanBeNull] PredictiveDebuggerContainer parent)
    {
      myUpdateAdornmentsSignal = updateAdornmentsSignal;
      myFactory = factory;
      myCurrentCodeContainer = currentCodeContainer;
      Parent = parent;
    }

    public void Add(ITreeNode treeNode, IPredictiveEvaluation evaluation)
    {
      myAdornments.Add(myFactory.EvaluationAdornment(treeNode, evaluation));
    }

    public void Add(ITreeNode treeNode, SavedEdge edge, DebuggerState2.Snapshot snapshot)
    {
      myAdornments.Add(myFactory.SavedObjectAdornment(treeNode, edge, snapshot));
    }

    public void AddWarn(ITreeNode node, string message)
    {
      myAdornments.Add(myFactory.WarnAdornment(node, message));
    }

    public void SetStopWarn(ITreeNode node, string message)
    {
      StopAdornment = myFactory.WarnAdornment(node, message);
    }

    public void AddHalt(ITreeNode node, string message = null)
    {
      myAdornments.Add(myFactory.HaltAdornment(node, message));
    }

    /// <summary>
    /// Records an impure-call warning as both an adornment and a highlight that share one resume
    /// action. The action clears this container, restores the saved state and stack frames, and
    /// continues the walker at the frame's starting flow element. It then stores true on the node's
    /// persistent data under the key and fires a predictive-continue update.
    /// </summary>
    public void ImpureWarn(ITreeNode treeNode, Key key, ImpureWarnInfo info, PredictiveStackFrames frames,
      DebuggerState2 state)
    {
      IAdornment impureAdornment = null;
      HighlightInfo impureHighlight = null;

      // Read now, so the action resumes from the element the frame had when the warning was
      // recorded.
      var impureNode = info.Frame.Walker.BeginControlFlowElement;
      void Action()
      {
        // Clearing first removes the output of the stopped run before the resumed run adds new
        // output.
        Clear();
        state.RestoreSnapshot(info.Snapshot);
        frames.Restore(info.Frame);
        info.Frame.Walker.ContinueAt(impureNode);
        treeNode.PersistentUserData.PutData<object>((Key<object>) key, true);
        myUpdateAdornmentsSignal.Fire(VsDebugVisualizerComponent.CalculateAdornmentsMode.PredictiveContinue);
      }

      impureAdornment = myFactory.ImpureAdornment(treeNode, Action);
      impureHighlight = myFactory.ImpureHighlight(treeNode, Action);

      myAdornments.Add(impureAdornment);
      myHighlightings.Add(impureHighlight);
    }

    public void AddConditionHighlight(ITreeNode node, bool condition)
    {
      if (node.IsPhysical())
        myHighlightings.Add(myFactory.ConditionHighlight(node, condition));
    }

    public void AddWarnHighlight(TreeRange range)
    {
      myHighlightings.Add(myFactory.WarnHighlight(range));
    }

    public void AddHaltHighlight(TreeRange range)
    {
      myHighlightings.Add(myFactory.HaltHighlight(range));
    }

    public void AddDeadCodeHighlight(TreeRange node)
    {
      if (!node.IsEmpty && node.IsValid())
        myHighlightings.Add(myFactory.DeadcodeHighlight(node));
    }

    /// <summary>
    /// Each call creates a separate child batch, and batches are never merged.
    /// </summary>
    public IPredictiveEvaluationContainer AddBatch()
    {
      var container = new PredictiveBatchContainer(myUpdateAdornmentsSignal, myFactory, myCurrentCodeContainer, this);
      myBatches.Add(container);
      return container;
    }

    public IPredictiveIterationsContainer AddLoop(ILoopStatement loopStatement)
    {
      // The compilation context for the loop's resolve context stays active until the method
      // returns.
      using var context = CompilationContextCookie.GetOrCreate(loopStatement.GetResolveContext());
      // There is one loop container per loop statement, so repeated calls for the same loop return
      // the same container.
      if (!myLoops.TryGetValue(loopStatement, out var adornments))
      {
        adornments = new PredictiveLoopAdornmentsContainer(myFactory, myUpdateAdornmentsSignal, loopStatement,
          myCurrentCodeContainer, this);
        myLoops.Add(loopStatement, adornments);
      }

      return adornments;
    }

    /// <summary>
    /// Always returns the shared empty container, so nothing written through it is recorded in this
    /// tree.
    /// </summary>
    public IPredictiveEvaluationContainer PredictInto(ITreeNode node, IDeclaredElement element)
    {
      return EmptyContainer.Instance;
    }

    /// <summary>
    /// Appends to the caller's list in this order: own adornments, the stop adornment, loops,
    /// step-into containers, then batches, recursively.
    /// </summary>
    public void AddAllAdornments(List<IAdornment> adornments)
    {
      adornments.AddRange(myAdornments);
      var stop = StopAdornment;
      if (stop != null) adornments.Add(stop);
      foreach (var loop in myLoops.Values)
      {
        loop.AddAdornments(adornments);
      }

      foreach (var into in myIntos)
      {
        into.AddAdornments(adornments);
      }

      foreach (var batch in myBatches)
      {
        batch.AddAllAdornments(adornments);
      }
    }

    /// <summary>
    /// Lazily yields its own highlightings, then those of loops, batches and step-into containers.
    /// Batches come before step-into containers here, which is the reverse of AddAllAdornments.
    /// </summary>
    public IEnumerable<HighlightInfo> AllHighlightings()
    {
      foreach (var highlight in myHighlightings)
      {
        yield return highlight;
      }

      foreach (var loop in myLoops.Values)
      {
        foreach (var highlight in loop.Highlightings())
        {
          yield return highlight;
        }
      }

      foreach (var batch in myBatches)
      {
        foreach (var highlight in batch.AllHighlightings())
        {
          yield return highlight;
        }
      }

      foreach (var into in myIntos)
      {
        var highlightings = into.GetHighlightings();
        // Null means this step-into container is not the one currently shown.
        if (highlightings != null)
          foreach (var highlight in highlightings)
          {
            yield return highlight;
          }
      }
    }

    /// <summary>
    /// Each child is cleared before its list is emptied, so nested containers drop their contents
    /// too.
    /// </summary>
    public void Clear()
    {
      foreach (var loop in myLoops.Values)
      {
        loop.Clear();
      }

      myLoops.Clear();

      foreach (var into in myIntos)
      {
        into.Clear();
      }

      myIntos.Clear();

      foreach (var batch in myBatches)
      {
        batch.Clear();
      }

      myBatches.Clear();

      myHighlightings.Clear();
      myAdornments.Clear();
      StopAdornment = null;
    }

    /// <summary>
    /// Counts child containers even when they are empty. For example, a batch that was added but
    /// never filled still makes this true.
    /// </summary>
    public bool Any()
    {
      return myAdornments.Any() || myHighlightings.Any() || myLoops.Any() || myIntos.Any() || myBatches.Any() ||
             StopAdornment != null;
    }

    public void InitColors()
    {
      myFactory.InitColors();
    }

    /// <summary>
    /// A mutable holder shared by reference across the whole tree. Setting Container switches which
    /// step-into container shows its contents.
    /// </summary>
    internal class CurrentCodeContainer
    {
      public PredictiveIntoDebuggerContainer Container;
    }
  }
}
