/*
 * Computes debugger adornments for a method-call chain on the line of the current stack frame.
 * Under a read lock, CalculateAsync finds the first invocation on that line, walks its receiver
 * chain, and turns each typed invocation or reference into an EvaluationExpressionInfo. If at
 * least one invocation has an IEnumerable type, each expression and a ".Count()" variant of it are
 * parsed and evaluated in the frame's debug context, and the results become LinqAdornment entries.
 * When the debugger refuses an evaluation because of side effects, one "LINQ evaluation skipped"
 * adornment is added instead. Its bulb menu sets myLinqSideEffectsEnabled and fires the update
 * signal, so the next pass evaluates without the no-side-effects flag; a pass that runs to its end
 * resets the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Controls.BulbMenu.Anchors;
using JetBrains.Application.UI.Controls.BulbMenu.Items;
using JetBrains.MelbeTra.Intentions.Bulbs;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Core;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Debugger;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.CSharp.Util;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.UI.Interop;
using JetBrains.Util;
using JetBrains.Util.Threading.Tasks;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment.Calculators
{
  /// <summary>
  /// Fills the inherited Adornments collection for one frame per CalculateAsync call; the only
  /// state kept between calls is the side-effects flag.
  /// </summary>
  public class LinqAdornmentCalculator : AdornmentCalculatorBase
  {
    [NotNull] private readonly ShellLocks myShellLocks;
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly VsDebuggerSettings myDebuggerSettings;
    [NotNull] private readonly BulbMenuComponent myBulbMenu;
    [NotNull] private readonly ILogger myLogger;
    [NotNull] private readonly MapTextControlIdsToTextViews myTmpTextControlBackendFrontendMapping;
    [NotNull] private readonly SyncEvaluator myEvaluator;
    [NotNull] private readonly IEventProvider myEventProvider;
    [NotNull] private readonly ITextControlManager myTextControlManager;
    /// <summary>
    /// One-shot opt-in: set to true only by the bulb menu item, read when the evaluation flags are
    /// built, and set back to false at the end of a completed pass.
    /// </summary>
    [NotNull] private IProperty<bool> myLinqSideEffectsEnabled;
    /// <summary>
    /// Fired with UpdateLinqOnly to ask for a new calculation after the user opts in to side
    /// effects.
    /// </summary>
    [NotNull] private readonly ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> myUpdateAdornmentsSignal;


    /// <summary>
    /// Stores the injected services; the logger and the side-effects property (starting at false)
    /// are created here.
    /// </summary>
    public LinqAdornmentCalculator([NotNull] ShellLocks shellLocks,
                                   [NotNull] ISolution solution,
                                   [NotNull] VsDebuggerSettings debuggerSettings,
                                   [NotNull] MapTextControlIdsToTextViews tmpTextControlBackendFrontendMapping,
                                   [NotNull] IEventProvider eventProvider,
                                   [NotNull] SyncEvaluator evaluator,
                                   [NotNull] ITextControlManager manager,
                                   [NotNull] BulbMenuComponent bulbMenu,
                                   ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> updateAdornmentSignal)
    {
      myShellLocks = shellLocks;
      mySolution = solution;
      myDebuggerSettings = debuggerSettings;
      myTmpTextControlBackendFrontendMapping = tmpTextControlBackendFrontendMapping;
      myEventProvider = eventProvider;
      myEvaluator = evaluator;
      myTextControlManager = manager;
      myBulbMenu = bulbMenu;
      myLogger = Logger.GetLogger<LinqAdornmentCalculator>();
      myLinqSideEffectsEnabled = new Property<bool>(nameof(myLinqSideEffectsEnabled), false);
      myUpdateAdornmentsSignal = updateAdornmentSignal;
    }

    /// <summary>
    /// Locates the expressions under the PSI read lock first, then awaits the debugger evaluations
    /// outside it, taking a short read lock again only for type checks.
    /// </summary>
    public override async Task CalculateAsync(Lifetime lifetime, ITextControl editor, FramePosition frame, IProjectFile projectItem, IPsiSourceFile psiSourceFile)
    {
      // Previous results are dropped up front, so any early return leaves no adornments behind.
      Adornments.Clear();

      // Read once, before any await, and reused for every DebugProperty2 created in this pass.
      var allowImplicitFunctionEvaluation = myDebuggerSettings.AllowImplicitFunctionEvaluation;
      
      var expressionsAtLine = new List<EvaluationExpressionInfo>();
      ReadLockCookie.Execute(() =>
      {
        var lineNumber = (Int32<DocLine>)frame.CurrentFramePropeties.LineNumber;

        // A frame line past the end of the document leaves expressionsAtLine empty, so the pass
        // stops at the enumerable check below.
        if (lineNumber >= editor.Document.GetLineCount())
          return;

        var offset = editor.Document.GetLineStartDocumentOffset(lineNumber);
        var endLineOffset = editor.Document.GetLineEndDocumentOffsetNoLineBreak(lineNumber);
        var currentOffset = offset;

        // lineText is indexed relative to the line start, hence currentOffset - offset.
        var lineText = editor.Document.GetLineText(lineNumber);
        
        // Find the first actual character of the expression (ignoring leading whitespace)
        while (currentOffset < endLineOffset && lineText[(currentOffset - offset)].IsPureWhitespace())
          currentOffset++;
        
        // Spans from the first non-whitespace character to the line end; for a line starting at
        // offset 100 with four leading spaces, the range starts at 104.
        var expressionRange = new DocumentRange(currentOffset, endLineOffset);
        
        var sourceFile = Assertion.NotNull(psiSourceFile, "psiSourceFile");
        var sourceFiles = sourceFile.GetPsiServices().Files.GetPsiFiles<KnownLanguage>(sourceFile, expressionRange, PsiLanguageCategories.All);
        
        // Only the first PSI file for the range is used; the loop breaks after one iteration.
        ITreeNode topExpression = null;
        foreach (var source in sourceFiles)
        {
          topExpression = source.FindNodeAt(expressionRange);
          break;
        }

        var invocation = topExpression.ThisAndDescendants<IInvocationExpression>().FirstOrDefault();
        
        if (invocation == null)
          return;

        // Filled outermost first; for items.Where(f).ToList() it ends up holding ToList(),
        // Where(f) and items, in that order, with any unknown-typed entry left out.
        var invocationExpressions = new List<IPrimaryExpression>();

        // An invocation of unknown type is not added, but its receivers are still walked.
        if (!invocation.GetExpressionType().IsUnknown)
          invocationExpressions.Add(invocation);

        // Each step moves to the qualifier of the current call or member access, with parentheses
        // stripped: ToList() gives items.Where(f), Where(f) gives items, and items has no
        // qualifier, which ends the loop.
        IPrimaryExpression current = invocation;
        while (current != null)
        {
          ICSharpExpression innerExpression = null; 
          if (current is IInvocationExpression invocationExpression)
            innerExpression = (invocationExpression.InvokedExpression as IReferenceExpression)?.QualifierExpression?
              .GetOperandThroughParenthesis();
          else if (current is IReferenceExpression referenceExpression)
            innerExpression = referenceExpression.QualifierExpression?.GetOperandThroughParenthesis();

          // Cleared so the walk stops unless the qualifier is itself an invocation or reference; a
          // literal, a creation expression or a missing qualifier ends it.
          current = null;

          if (innerExpression is IPrimaryExpression primaryExpression &&
              (primaryExpression is IInvocationExpression || primaryExpression is IReferenceExpression))
          {
            current = primaryExpression;

            if (!primaryExpression.GetExpressionType().IsUnknown)
              invocationExpressions.Add(current);
          }
        }

        foreach (var expression in invocationExpressions)
          expressionsAtLine.Add(FindInvocationExpressionEvaluationExpressionInfo(expression));
      });

      // Action attached to the skipped-evaluation adornment. It is queued through the reentrancy
      // guard, and the menu is shown at the mouse position.
      void ReevaluateWithSideEffects(System.Windows.UIElement element)
      {
        myShellLocks.ReentrancyGuard.ExecuteOrQueue("LinqAdornmentCalculator::ReevaluateWithSideEffects", () =>
        {
          var menuItem = new BulbMenuItem(new ExecutableItem(() =>
                                          {
                                            myLinqSideEffectsEnabled.SetValue(true);
                                            myUpdateAdornmentsSignal.Fire(VsDebugVisualizerComponent.CalculateAdornmentsMode.UpdateLinqOnly);
                                          }),
                                          "Evaluate with possible side effects",
                                          CommonThemedIcons.Bulb.Id,
                                          RootAnchor.Instance);
          myBulbMenu.ShowBulbMenu(new[] {menuItem},
                                  new PopupWindowContextSource(popupLifetime => new MousePositionPopupWindowContext(popupLifetime)),
                                  WindowlessControlAutomation.Create("Evaluating this expression may cause side effects"));
        });
      }

      // Without an expression context for the frame nothing can be parsed, so the pass ends with
      // the adornments already cleared.
      var debugExpressionContextHolder = await SafeDebugExpressionContextHolder.CreateFromStackFrameAsync(frame.Frame);
      if (debugExpressionContextHolder == null)
        return;
      
      // The context is disposed when the calculation lifetime ends.
      lifetime.OnTermination(debugExpressionContextHolder);

      // Line of the last value adornment added; -1 lets the first one through.
      var curLine = -1;

      // Only invocations can make this true, since IsEnumerable returns false for references; the
      // || skips further type checks after the first match.
      var anIterableExpressionExists = false;
      foreach (var info in expressionsAtLine)
        anIterableExpressionExists = anIterableExpressionExists || ReadLockCookie.Execute(() => IsEnumerable(info));

      if (!anIterableExpressionExists)
        return;
      
      // Once an evaluation is refused for side effects, no value adornments are added for later
      // expressions in this pass.
      var hasMadeADisabledEvaluation = false;
      // Ensures at most one skipped-evaluation adornment per pass.
      var hasAddedSideEffectsAdornment = false;
      foreach (var expression in expressionsAtLine)
      {
        // Falls back to the source text of the expression's range when no explicit expression text
        // is given.
        var actualExpression = expression.ActualExpression ?? expression.Range.GetText().ToString();
        // For items.Where(f) this gives items.Where(f).Count(); both forms must parse, or an error
        // is logged and the expression is skipped.
        var extendedExpression = actualExpression + ".Count()";
        var expr = ParseExpression(lifetime, debugExpressionContextHolder, actualExpression);
        var exprTwo = ParseExpression(lifetime, debugExpressionContextHolder, extendedExpression);

        if (expr != null && exprTwo != null)
        {
          // Events are suppressed and the return value is requested; side effects are forbidden
          // unless the user opted in for this pass.
          var enumerationEvalFlags = enum_EVALFLAGS.EVAL_NOEVENTS | enum_EVALFLAGS.EVAL_RETURNVALUE;
          if (!myLinqSideEffectsEnabled.GetValue())
            enumerationEvalFlags |= enum_EVALFLAGS.EVAL_NOSIDEEFFECTS;
          var property = await myEvaluator.Evaluate(expr, enumerationEvalFlags, DebugProperty2.EVALUATION_TIMEOUT);
          var countProperty = await myEvaluator.Evaluate(exprTwo, enumerationEvalFlags, DebugProperty2.EVALUATION_TIMEOUT);

          if (property != null && countProperty != null)
          {
            // Each wrapper that is created is disposed with the lifetime; a null wrapper simply
            // skips the adornment below.
            var debugProperty = await DebugProperty2.CreateFromPropertyAsync(property, expression.DisplayText, expression, debugExpressionContextHolder, allowImplicitFunctionEvaluation, mySolution.GetSettingsStore());

            if (debugProperty != null)
              lifetime.AddDispose(debugProperty);

            var fnCallProperty = await DebugProperty2.CreateFromPropertyAsync(countProperty, extendedExpression, expression, debugExpressionContextHolder, allowImplicitFunctionEvaluation, mySolution.GetSettingsStore());

            if (fnCallProperty != null)
              lifetime.AddDispose(fnCallProperty);
            
            // A value adornment needs both wrappers, a type reported for the Count() result, and
            // no refused evaluation earlier in this pass.
            if (debugProperty != null && fnCallProperty != null && 
                fnCallProperty.DebugPropertyInfo.bstrType != null && !hasMadeADisabledEvaluation)
            {
              var invocationExpressionPointer = expression.Range.First.CreateTreeElementPointer();
              var displayText = expression.DisplayText;
              // The data-tip tree rebuilds its DebugProperty2 from the raw property only when the
              // tip is opened.
              var action = new Func<ITreeNode, DebugDataTipDescriptor.DebugDataTipTreeModel>((node) => new DebugDataTipDescriptor.PropertyDebugDataTipTreeModel(lifetime, mySolution, () => DebugProperty2.CreateFromProperty(property, displayText, expression, debugExpressionContextHolder, allowImplicitFunctionEvaluation, mySolution.GetSettingsStore())));

              // An invocation shows the Count() value only when its static type is IEnumerable,
              // otherwise it keeps DisplayText; a reference always shows the count. Any other node
              // ends the whole pass here.
              if (expression.Range.First is IInvocationExpression invocationExpression)
              {
                // Type resolution below runs inside the source file's compilation context, which
                // is released when the using block ends.
                using (CompilationContextCookie.GetOrCreate(psiSourceFile.GetResolveContext()))
                {
                  if (ReadLockCookie.Execute(() =>
                  {
                    var expressionType = invocationExpression.GetExpressionType().ToIType();
                    if (expressionType == null)
                      return false;

                    return expressionType.IsSubtypeOf(expressionType.Module.GetPredefinedType().IEnumerable);
                  }))
                    displayText = fnCallProperty.GetValue();
                }
              }

              else if (expression.Range.First is IReferenceExpression)
                displayText = fnCallProperty.GetValue();
              else
                return;

              var descriptor = new DebugAdornmentAction(lifetime, invocationExpressionPointer, action, mySolution, myEventProvider, myTmpTextControlBackendFrontendMapping, myTextControlManager);   
              
              var colorTheme = mySolution.GetComponent<ITheming>().ColorThemeManager.CurrentTheme.Value;
              // End offset of the expression's navigation range; the adornment spans from the
              // start of that line to this offset, so an expression ending at 230 on a line
              // starting at 200 gets the range 200..230.
              var textRange = expression.Range.First.GetNavigationRange().EndOffset;
              var lineNumber = (int)textRange.ToDocumentCoords().Line;
              var adornmentOffset = editor.Document.GetLineStartDocumentOffset((Int32<DocLine>)lineNumber);
              
              // make sure we're not adding more than one of these at once
              if (lineNumber != curLine)
              {
                // Expressions come outermost first, so when a whole chain ends on one line, only
                // the outermost call is adorned.
                Adornments.Add(new LinqAdornment(expression.Range.First.CreateTreeElementPointer(), debugProperty, descriptor.Action, colorTheme, displayText, new DocumentRange(adornmentOffset, textRange)));
                myLogger.Log(LoggingLevel.TRACE, $"Adornment added {adornmentOffset}");
                curLine = lineNumber;
              }
            }
            
            else if (debugProperty != null && debugProperty.DebugPropertyInfo.bstrType == null && debugProperty.DebugPropertyInfo.bstrValue == "This expression causes side effects and will not be evaluated")
            {
              // Matched by the debugger's exact message text; a value with no type and this
              // message marks a refused evaluation.
              hasMadeADisabledEvaluation = true;

              if (!hasAddedSideEffectsAdornment)
              {
                var colorTheme = mySolution.GetComponent<ITheming>().ColorThemeManager.CurrentTheme.Value;
                var textRange = expression.Range.First.GetNavigationRange().EndOffset;
                var lineNumber = (int)textRange.ToDocumentCoords().Line;
                var adornmentOffset = editor.Document.GetLineStartDocumentOffset((Int32<DocLine>)lineNumber);
                // Unlike a value adornment, this one's action opens the bulb menu that allows
                // evaluation with side effects.
                Adornments.Add(new LinqAdornment(expression.Range.First.CreateTreeElementPointer(), debugProperty, new Action<System.Windows.UIElement>(ReevaluateWithSideEffects), colorTheme, "LINQ evaluation skipped", new DocumentRange(adornmentOffset, textRange)));
                hasAddedSideEffectsAdornment = true;
              }
            }
          }
        }
      
        else Logger.LogError("Unable to compile expression");
      }
      
      // Limits the opt-in to the single pass the menu triggered.
      myLinqSideEffectsEnabled.SetValue(false);
    }

    /// <summary>
    /// True only for an invocation whose static type is a subtype of the predefined IEnumerable; a
    /// reference expression always gives false. A universal compilation context is used if none is
    /// set.
    /// </summary>
    public bool IsEnumerable(EvaluationExpressionInfo expression)
    {
      var isIEnumerableInvocation = false;
      using var compilationContext = CompilationContextCookie.GetExplicitUniversalContextIfNotSet();

      if (expression.Range.First is IInvocationExpression invocation)
      {
        var expressionType = invocation.GetExpressionType().ToIType();
        isIEnumerableInvocation = expressionType.IsSubtypeOf(expressionType.Module.GetPredefinedType().IEnumerable);
      }

      return isIEnumerableInvocation;
    }

    /// <summary>
    /// Returns null when the debugger creates no expression object, when ParseText fails, or when
    /// it reports a nonzero error.
    /// </summary>
    [CanBeNull]
    private static IDebugExpression2 ParseExpression(Lifetime lifetime, SafeDebugExpressionContextHolder debugExpressionContextHolder,
                                                     [NotNull] string actualExpression)
    {
      // The expression is parsed with numbers in radix 10. The COM expression is released when the
      // lifetime ends, even when parsing reported an error and null is returned.
      var hr = (HResults) debugExpressionContextHolder.Instance.ParseText(actualExpression, enum_PARSEFLAGS.PARSE_EXPRESSION,
                                                                          nRadix: 10, out var debugExpression,
                                                                          out _, out var error);

      if (debugExpression != null)
      {
        lifetime.OnTermination(() => Marshal.ReleaseComObject(debugExpression));
      }
      else
      {
        return null;
      }

      if (hr.Succeeded() && error == 0)
      {
        return debugExpression;
      }
      
      return null;
    }
    
    /// <summary>
    /// Builds an info holding the node, its unparenthesized qualifier, and a short display label.
    /// The label is the last line of the node's text, trimmed, up to the first '(': for "items"
    /// with ".Where(x =&gt; x &gt; 1)" on the next line it is ".Where". Other kinds of expression
    /// give null.
    /// </summary>
    private EvaluationExpressionInfo FindInvocationExpressionEvaluationExpressionInfo(
      IPrimaryExpression expression)
    {
      if (expression is IInvocationExpression invocationExpression)
      {
        return new EvaluationExpressionInfo(invocationExpression,
                                            (invocationExpression.InvokedExpression as
                                              IReferenceExpression)?.QualifierExpression
                                            ?.GetOperandThroughParenthesis(), null,

                                            invocationExpression.GetText()
                                              .SplitByNewLine(int.MaxValue)
                                              .Last().TrimStart()
                                              .Split('(')
                                              .First());
      }

      if (expression is IReferenceExpression referenceExpression)
      {
        return new EvaluationExpressionInfo(referenceExpression, referenceExpression.QualifierExpression?.GetOperandThroughParenthesis(), null,

                                            referenceExpression.GetText()
                                              .SplitByNewLine(int.MaxValue)
                                              .Last().TrimStart()
                                              .Split('(')
                                              .First());
      }

      return null;
    }
  }
}
