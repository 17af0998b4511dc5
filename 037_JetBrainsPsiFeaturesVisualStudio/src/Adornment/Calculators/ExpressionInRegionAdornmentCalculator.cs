/*
 * Finds side-effect-free expressions on the current frame's source line and evaluates each one in
 * the debugger. Every result becomes an adornment anchored to the expression's first PSI element.
 * The work moves between the main guard, the default scheduler and low-priority UI dispatch as it
 * goes: settings are read off the main thread, PSI is read under a read lock, and debugger calls
 * run on the main guard.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Core;
using static JetBrains.PsiFeatures.VisualStudio.Debugger.DebugDataTipDescriptor;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.MelbeTra.Feature.Services.Debugger;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.TextControl;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using Microsoft.VisualStudio.Debugger.Interop;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment.Calculators
{
  internal class ExpressionInRegionAdornmentCalculator : AdornmentCalculatorBase
  {
    [NotNull] private readonly ShellLocks myShellLocks;
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly IExpressionEvaluationInfoManager myEvaluationInfoManager;
    [NotNull] private readonly VsDebuggerSettings myDebuggerSettings;
    [NotNull] private readonly MapTextControlIdsToTextViews myTmpTextControlBackendFrontendMapping;
    [NotNull] private readonly IEventProvider myEventProvider;
    [NotNull] private readonly SyncEvaluator myEvaluator;
    /// <summary>
    /// May be null; it is only passed on to each DebugAdornmentAction.
    /// </summary>
    private ITextControlManager myTextControlManager;

    public ExpressionInRegionAdornmentCalculator([NotNull] ShellLocks shellLocks,
      [NotNull] ISolution solution,
      [NotNull] IExpressionEvaluationInfoManager evaluationInfoManager,
      [NotNull] VsDebuggerSettings debuggerSettings,
      [NotNull] MapTextControlIdsToTextViews tmpTextControlBackendFrontendMapping,
      [NotNull] IEventProvider eventProvider, [NotNull] SyncEvaluator evaluator,
      [CanBeNull] ITextControlManager textControlManager)
    {
      myShellLocks = shellLocks;
      mySolution = solution;
      myEvaluationInfoManager = evaluationInfoManager;
      myDebuggerSettings = debuggerSettings;
      myTmpTextControlBackendFrontendMapping = tmpTextControlBackendFrontendMapping;
      myEventProvider = eventProvider;
      myEvaluator = evaluator;
      myTextControlManager = textControlManager;
    }

    public override async Task CalculateAsync(Lifetime lifetime, ITextControl editor, FramePosition frame,
      IProjectFile projectItem, IPsiSourceFile psiSourceFile)
    {
      await myShellLocks.Tasks.YieldTo(lifetime, Scheduling.MainGuard);

      // Only adornments are reset here; custom controls are left as they are.
      Adornments.Clear();

      // The implicit function evaluation setting is read once on the default scheduler and reused
      // for every expression below.
      var allowImplicitFunctionEvaluation = await TaskUtil.ExecuteWithDefaultScheduler(() =>
      {
        return myDebuggerSettings.AllowImplicitFunctionEvaluation;
      });

      await myShellLocks.Tasks.YieldTo(lifetime, Scheduling.UIDispatcherAsyncLowPrio);
      IEnumerable<EvaluationExpressionInfo> expressionsAtLine = null;
      // The lambda returns true to stop the calculation: either the frame's line is past the
      // document end, or no expressions were found.
      if (ReadLockCookie.Execute(() =>
      {
        var lineNumber = (Int32<DocLine>) frame.CurrentFramePropeties.LineNumber;
        if (lineNumber >= editor.Document.GetLineCount()) return true;
        var offset = editor.Document.GetLineStartDocumentOffset(lineNumber);
        var endLineOffset = editor.Document.GetLineEndDocumentOffsetWithLineBreak(lineNumber);
        var lineRange = new JetBrains.DocumentModel.DocumentRange(offset, endLineOffset);

        // Expression lookup runs inside the source file's resolve context.
        using (CompilationContextCookie.GetOrCreate(psiSourceFile.GetResolveContext()))
          expressionsAtLine = myEvaluationInfoManager
            .FindTrivialExpressionsWithoutSideEffects(psiSourceFile, lineRange);

        return expressionsAtLine == null;
      }))
      {
        return;
      }

      // Debugger calls are made on the main guard.
      await myShellLocks.Tasks.YieldTo(lifetime, Scheduling.MainGuard);
      var debugExpressionContextHolder =
        await SafeDebugExpressionContextHolder.CreateFromStackFrameAsync(frame.Frame);
      if (debugExpressionContextHolder == null)
      {
        return;
      }
      // The context holder is tied to the lifetime, so it lives as long as the adornments that use
      // it.
      lifetime.OnTermination(debugExpressionContextHolder);

      foreach (var expressionInfo in expressionsAtLine)
      {
        // Each await in the loop may resume on another scheduler, so every iteration first returns
        // to the main guard.
        await myShellLocks.Tasks.YieldTo(lifetime, Scheduling.MainGuard);

        var expression = expressionInfo;
        // ActualExpression, when set, is what gets evaluated; otherwise the literal source text of
        // the range is used.
        var expressionText = expressionInfo.ActualExpression ?? expressionInfo.Range.GetText().ToString();
        var debugExpression =
          await debugExpressionContextHolder.ParseTextAsync(expressionText, enum_PARSEFLAGS.PARSE_EXPRESSION, 10);

        if (debugExpression != null)
        {
          try
          {
            var property =
              await myEvaluator.Evaluate(debugExpression, enum_EVALFLAGS.EVAL_RETURNVALUE | enum_EVALFLAGS.EVAL_NOEVENTS,
                DebugProperty2.EVALUATION_TIMEOUT);

            if (property != null)
            {
              var debugProperty2 = await DebugProperty2.CreateFromPropertyAsync(property,
                expression.DisplayText ?? expression.Range.GetText().ToString(),
                expressionInfo, debugExpressionContextHolder,
                allowImplicitFunctionEvaluation, mySolution.GetSettingsStore());

              if (debugProperty2 != null)
                ReadLockCookie.Execute(() =>
                {
                  var ptr = expression.Range.First.CreateTreeElementPointer();
                  var displayText = expression.DisplayText;
                  var text = expression.Range.GetText().ToString();
                  // The data-tip tree model is built only when the action runs. Its factory
                  // re-creates a DebugProperty2 synchronously from the already evaluated property,
                  // so opening the tip does not evaluate the expression again.
                  var action = new DebugAdornmentAction(lifetime, ptr, (n) =>
                  {
                    return new PropertyDebugDataTipTreeModel(lifetime, mySolution,
                      () =>
                      {
                        return DebugProperty2.CreateFromProperty(property,
                          displayText ?? text,
                          expression,
                          debugExpressionContextHolder,
                          allowImplicitFunctionEvaluation,
                          mySolution.GetSettingsStore());
                      });
                  }, mySolution, myEventProvider,
                    myTmpTextControlBackendFrontendMapping,
                    myTextControlManager);
                  // The evaluated property is disposed when the calculation lifetime ends.
                  lifetime.AddDispose(debugProperty2);
                  var colorTheme =
                    mySolution.GetComponent<ITheming>().ColorThemeManager.CurrentTheme.Value;
                  // The adornment keeps its own pointer to the range's first element, separate
                  // from the one given to the action.
                  Adornments.Add(
                    new Adornment(expression.Range.First.CreateTreeElementPointer(), debugProperty2,
                      action.Action, colorTheme));
                });
            }
          }
          finally
          {
            // The parsed COM expression is released right after use, whether or not evaluation
            // returned a property.
            Marshal.ReleaseComObject(debugExpression);
          }
        }
      }
    }
  }
}
