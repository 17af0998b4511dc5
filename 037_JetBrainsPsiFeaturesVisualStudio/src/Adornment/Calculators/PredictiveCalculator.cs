/*
 * Builds predictive-debugger adornments for the current stack frame and keeps them in step with
 * the highlightings held in the shared container. CalculateAsync clears old results, updates the
 * frame and the prediction button on the main thread, prepares debugger variables and then queues
 * a prediction; CalculateLoopsAsync queues a continuation instead. QueueCalculation runs one
 * evaluation at a time through a single-slot semaphore, sets the button state to Finished when
 * done, and refills Adornments from the container. PrintHighlighters separately paints the
 * container's highlightings into document markup for a lifetime that the next call ends.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.Button;
using JetBrains.MelbeTra.Psi;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment.Calculators
{
  public class PredictiveCalculator : AdornmentCalculatorBase, IPredictiveCalculator
  {
    private readonly Lifetime myComponentLifetime;
    private readonly ShellLocks myShellLocks;
    private readonly PredictiveDebuggerContainer myContainer;
    /// <summary>
    /// Starts true so the first calculation rebuilds the control flow graph; it is cleared after a
    /// successful stack update and set again by EnsureControlFlowGraphRebuilding.
    /// </summary>
    private bool myNeedToRebuild = true;
    private readonly PredictiveButtonBase myPredictButton;
    private readonly SyncEvaluator myEvaluator;
    private readonly PredictiveDebugger myPredictiveDebugger;
    private readonly IDocumentMarkupManager myDocumentMarkupManager;
    private readonly ILogger myLogger;
    private readonly IProperty<bool> myAsyncAdornments;

    /// <summary>
    /// One slot, so at most one Predict or Continue runs at a time; QueueCalculation reads a
    /// CurrentCount of zero as an evaluation being active.
    /// </summary>
    private readonly SemaphoreSlim mySemaphore = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Each PrintHighlighters call takes the next lifetime, which terminates the previous one and
    /// so removes the highlighters that call created.
    /// </summary>
    private readonly SequentialLifetimes myHighlightersLifetime;

    internal PredictiveCalculator(Lifetime componentLifetime, ShellLocks shellLocks, SyncEvaluator evaluator,
      PredictiveDebugger predictiveDebugger, PredictiveButtonBase predictButton,
      IDocumentMarkupManager documentMarkupManager, ILogger logger, IProperty<bool> asyncAdornments)
    {
      myComponentLifetime = componentLifetime;
      myShellLocks = shellLocks;
      myEvaluator = evaluator;
      myPredictiveDebugger = predictiveDebugger;
      myContainer = predictiveDebugger.Container;
      myPredictButton = predictButton;
      myDocumentMarkupManager = documentMarkupManager;
      myLogger = logger;
      myAsyncAdornments = asyncAdornments;
      myHighlightersLifetime = new SequentialLifetimes(componentLifetime);
    }

    public void EnsureControlFlowGraphRebuilding()
    {
      myNeedToRebuild = true;
    }

    public override async Task CalculateAsync(Lifetime lifetime,
      ITextControl editor, FramePosition frame, IProjectFile projectItem, IPsiSourceFile psiSourceFile)
    {
      try
      {
        // Cancellation is logged as a warning rather than rethrown, so a cancelled lifetime does
        // not fault the returned task.
        await CalculateAsyncImpl(lifetime, editor, frame, projectItem, psiSourceFile);
      }
      catch (OperationCanceledException cancelled)
      {
        myLogger.Warn(cancelled);
      }
    }

    private async Task CalculateAsyncImpl(Lifetime lifetime,
      ITextControl editor, FramePosition frame, IProjectFile projectItem, IPsiSourceFile psiSourceFile)
    {
      await myShellLocks.Tasks.YieldToIfNeeded(lifetime, Scheduling.MainThread);

      // Clearing before the stack update means a frame that cannot be updated leaves no stale
      // highlightings or adornments behind.
      myContainer.Clear(); // remove existing highlightings
      Adornments.Clear(); // and adornments

      var documentRange = PredictiveDebugger.GetDocumentRange(frame.Frame, editor.Document);

      var stackUpdated =  myPredictiveDebugger.UpdateStackFrame(lifetime, frame.Frame,
        documentRange, projectItem, myEvaluator, myNeedToRebuild);
      // On this early return myNeedToRebuild keeps its value, so the next call still asks for a
      // rebuild.
      if (!stackUpdated)
        return;

      myPredictiveDebugger.InitHighlighters();

      myPredictButton.Draw(lifetime, documentRange);

      myNeedToRebuild = false;

      await myShellLocks.Tasks.YieldTo(lifetime, Scheduling.FreeThreaded);
      // update the current method inside the predictive button
      myPredictButton.SetMethod(myPredictiveDebugger.CurrentMethod);

      // we need initialize all the used debug objects in this as these objects can be lost after execution
      // also initiate properties using semaphore to prevent the variable initialization while evaluation is active
      // this crashes CDF
      if (myPredictButton.PredictionEnabled.Value == PredictiveDebuggerState.Disabled)
        return;

      // With asynchronous adornments, a Finished state is switched to Called and the work stops
      // here; in that mode QueueCalculation only proceeds in the Called or Continued state.
      if (myAsyncAdornments.Value && myPredictButton.PredictionEnabled.Value == PredictiveDebuggerState.Finished)
      {
        myPredictButton.PredictionEnabled.Value = PredictiveDebuggerState.Called;
        return;
      }

      await myShellLocks.Tasks.YieldTo(lifetime, Scheduling.MainThread);
      // Variables are created on the main thread before the calculation is queued.
      await myPredictiveDebugger.CreateVariable();
      await myPredictiveDebugger.InitTypeVariables(psiSourceFile);

      await QueueCalculation(lifetime, false);
    }

    public Task CalculateLoopsAsync(Lifetime lifetime)
    {
      // we just need to update loops, let's clear everything else up
      Adornments.Clear();
      if (myPredictButton.PredictionEnabled.Value == PredictiveDebuggerState.Disabled)
        return Task.CompletedTask;

      // Moving Called or Finished to Continued lets the continuation pass QueueCalculation's state
      // check when asynchronous adornments are on.
      if (myPredictButton.PredictionEnabled.Value == PredictiveDebuggerState.Called ||
          myPredictButton.PredictionEnabled.Value == PredictiveDebuggerState.Finished)
        myPredictButton.PredictionEnabled.Value = PredictiveDebuggerState.Continued;

      return QueueCalculation(lifetime, true);
    }

    private async Task QueueCalculation(Lifetime lifetime, bool isContinue)
    {
      // Since && binds tighter than ||, this is a continuation while an evaluation holds the
      // semaphore, or prediction disabled; either way the container's current adornments are
      // republished without evaluating.
      if (isContinue && mySemaphore.CurrentCount == 0 || myPredictButton.PredictionEnabled.Value ==
          PredictiveDebuggerState.Disabled)
      {
        // if the evaluation is active and we chose to highlight all the methods just return
        // the removed highlightings will be painted again by prediction
        Adornments.Clear();
        myContainer.AddAllAdornments(Adornments);
        return;
      }

      if (lifetime.IsNotAlive)
        return;

      // we need synchronization here to prevent the desync of the semaphore
      // e.g. when there were 4 evaluations fired simultaneously
      try
      {
        // If the lifetime ends while waiting, the exception is thrown before the inner try, so
        // Release is not called for a slot that was never taken.
        await mySemaphore.WaitAsync(lifetime);
        try
        {
          if (myAsyncAdornments.Value && myPredictButton.PredictionEnabled.Value is not (PredictiveDebuggerState.Called
                or PredictiveDebuggerState.Continued))
            return;

          // we need to recreate this as DisplayAddress() can be empty otherwise
          await myPredictiveDebugger.InitThis();
          await CalculateImpl(lifetime, isContinue);
        }
        finally
        {
          // Runs on every exit from the inner block, including the early return and failures, so
          // the button ends in Finished and the slot is freed for the next caller.
          myPredictButton.PredictionEnabled.Value = PredictiveDebuggerState.Finished;
          mySemaphore.Release();
        }
      }
      catch (OperationCanceledException cancelled)
      {
        myLogger.Warn(cancelled);
      }
      catch (Exception e)
      {
        // Other failures are logged and swallowed, so the returned task completes normally.
        myLogger.LogException(e);
      }
    }

    public void UpdateAdornmentsOnly(Lifetime lifetime)
    {
      Adornments.Clear();
      myContainer.AddAllAdornments(Adornments);
    }

    private async Task CalculateImpl(Lifetime lifetime, bool isContinue)
    {
      // Prediction and continuation run off the main thread.
      await myShellLocks.Tasks.YieldTo(lifetime, Scheduling.FreeThreaded);
      try
      {
        if (isContinue)
        {
          await myPredictiveDebugger.Continue();
        }
        else
        {
          await myPredictiveDebugger.Predict();
        }
      }
      finally
      {
        // Returns to the main thread and resets variables even when Predict or Continue throws,
        // before the exception reaches QueueCalculation.
        await myShellLocks.Tasks.YieldTo(lifetime, Scheduling.MainThread);
        await myPredictiveDebugger.ResetVariable();
      }

      // now, reset adornments
      Adornments.Clear();
      // Reached only when evaluation succeeded; after a failure the adornments are left as they
      // were.
      myContainer.AddAllAdornments(Adornments);
    }

    // highlight tooltip info
    public Task PrintHighlighters(Lifetime lifetime)
    {
      // do not reset the prediction
      var updatedLifetime = myHighlightersLifetime.Next();
      // The highlighters below are removed when either the caller's lifetime or the next
      // PrintHighlighters call ends this lifetime.
      var updatedAndIntersected = Lifetime.Intersect(updatedLifetime, lifetime);
      return myShellLocks.StartMainRead(updatedAndIntersected, () =>
      {
        foreach (var highlighting in myContainer.AllHighlightings())
        {
          var document = highlighting.DocumentRange.Document;

          var documentMarkup = myDocumentMarkupManager.GetMarkupModel(document);
          var highlighter = highlighting.CreateHighlighter(documentMarkup);
          // Removal is started asynchronously on termination and is not awaited.
          updatedAndIntersected.OnTermination(() => { documentMarkup.RemoveHighlighterAsync(highlighter).NoAwait(); });
        }
      });
    }
  }
}
