/*
 * Builds editor adornments that show the values the debugger reports as returned, anchored at the
 * start of a source line. CalculateAsync reads the accumulated return values from the shared call
 * stack tracker and resolves the token at the line start under a read lock. It then turns each
 * return value into a DebugProperty2 and gives each simple value an adornment whose action builds
 * a data tip tree on request. The properties, the expression context holder and the adornment
 * actions are all tied to the lifetime passed in.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Core;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util.dataStructures;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using Microsoft.VisualStudio.Debugger.Interop;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.TextControl;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment.Calculators
{
  internal class ReturnValuesAdornmentCalculator : AdornmentCalculatorBase
  {
    [NotNull] private readonly ShellLocks myShellLocks;
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly VsDebuggerSettings myDebuggerSettings;
    [NotNull] private readonly MapTextControlIdsToTextViews myTmpTextControlBackendFrontendMapping;
    /// <summary>
    /// The box may hold no tracker; in that case CalculateAsync stops right after clearing the
    /// adornments.
    /// </summary>
    [NotNull] private readonly Boxed<VSDebuggerCallStackTracker> myTracker;
    [NotNull] private readonly IEventProvider myEventProvider;

    private JetBrains.TextControl.ITextControlManager myTextControlManager;

    public ReturnValuesAdornmentCalculator([NotNull] ShellLocks shellLocks,
      [NotNull] ISolution solution,
      [NotNull] VsDebuggerSettings debuggerSettings,
      [NotNull] MapTextControlIdsToTextViews tmpTextControlBackendFrontendMapping,
      [NotNull] Boxed<VSDebuggerCallStackTracker> tracker,
      [NotNull] IEventProvider eventProvider,
      JetBrains.TextControl.ITextControlManager textControlManager)
    {
      myShellLocks = shellLocks;
      mySolution = solution;
      myDebuggerSettings = debuggerSettings;
      myTmpTextControlBackendFrontendMapping = tmpTextControlBackendFrontendMapping;
      myTracker = tracker;
      myEventProvider = eventProvider;
      myTextControlManager = textControlManager;
    }

    public override async Task CalculateAsync(Lifetime lifetime, TextControl.ITextControl editor, FramePosition frame,
      IProjectFile projectItem, IPsiSourceFile psiSourceFile)
    {
      Int32<DocLine> lineNumber = (Int32<DocLine>) frame.CurrentFramePropeties.LineNumber;

      if (frame.CurrentFramePropeties.FunctionName == frame.PreviousFramePropeties.FunctionName)
        lineNumber = (Int32<DocLine>) frame.PreviousFramePropeties.LineNumber;

      // Cleared before the tracker check, so old marks are removed even when no new ones can be
      // computed.
      Adornments.Clear();
      var tracker = myTracker.Value;
      if (tracker == null) return;
      var returnValues = tracker.AccumulatedReturnValues;

      await myShellLocks.Tasks.YieldToIfNeeded(lifetime);
      var allowImplicitFunctionEvaluation =
        await TaskUtil.ExecuteWithDefaultScheduler(() => myDebuggerSettings.AllowImplicitFunctionEvaluation);


      // The PSI file lookup and the line-start offset below are computed on the main guarded
      // scheduler inside a read lock.
      await myShellLocks.Tasks.YieldTo(lifetime, Scheduling.MainGuard);

      var files = psiSourceFile.GetPsiServices().Files;
      ITreeNode endOfStringNode = null;
      IReadOnlyCollection<IFile> files1 = null;


      var documentOffset = DocumentOffset.InvalidOffset;

      ReadLockCookie.Execute(() =>
      {
        files1 = files.GetPsiFiles<KnownLanguage>(psiSourceFile,
          PsiLanguageCategories.Dominant | PsiLanguageCategories.Auxiliary);
        var offset = editor.Document.GetLineStartDocumentOffset(lineNumber);
        documentOffset = offset;
      });

      await myShellLocks.Tasks.YieldTo(lifetime);

      var debugExpressionContextHolder =
        await SafeDebugExpressionContextHolder.CreateFromStackFrameAsync(frame.Frame);

      // Without an expression context for the frame no adornments are added; otherwise the holder
      // is disposed when the lifetime ends.
      if (debugExpressionContextHolder == null) return;

      lifetime.OnTermination(debugExpressionContextHolder);

      // Only the first PSI file is searched, because the loop breaks after one pass.
      foreach (var file in files1)
      {
        endOfStringNode = file.FindTokenAt(documentOffset);
        break;
      }

      if (endOfStringNode == null) return;

      // The pointer is created under a read lock and handed to every adornment action.
      var nodePointer = myShellLocks.ExecuteWithReadLock(() => endOfStringNode.CreateTreeElementPointer());

      foreach (var returnValue in returnValues)
      {
        await myShellLocks.Tasks.YieldTo(lifetime);

        // Each return value becomes a property using the implicit-evaluation setting read earlier;
        // a null result skips that value.
        var property = await DebugProperty2.CreateFromPropertyAsync(returnValue,
          null, null, debugExpressionContextHolder, allowImplicitFunctionEvaluation,
          mySolution.GetSettingsStore());

        if (property == null) continue;

        // At the end of the lifetime the property is disposed without releasing the underlying
        // Visual Studio property.
        lifetime.OnTermination(property.DisposeDontReleaseVsProperty);

        // A value with children or without a value string is skipped; later return values still
        // get their marks.
        if (property.HasChildren) continue;

        if (property.OriginalDebugPropertyInfo.bstrValue == null) continue;

        ReadLockCookie.Execute(() =>
        {
          var action = new DebugAdornmentAction(lifetime, nodePointer,
            node =>
            {
              // The tree model is built only when the action asks for it: a presenter bound to the
              // node names the property, and the property is re-created from the same return value
              // under that name.
              var nodeConverter = new DebugPropertyPresenter(lifetime, mySolution, node,
                new DebugPropertyPresenterColors(mySolution, false));
              var name = nodeConverter.PresentPropertyName(property);
              return new DebugDataTipDescriptor.PropertyDebugDataTipTreeModel(lifetime, mySolution,
                () => DebugProperty2.CreateFromProperty(returnValue, name.Text.Text,
                  null,
                  debugExpressionContextHolder,
                  allowImplicitFunctionEvaluation, mySolution.GetSettingsStore()));
            }, mySolution, myEventProvider,
            myTmpTextControlBackendFrontendMapping,
            myTextControlManager);

          // The theme is read once per adornment, so its color reflects the theme that is current
          // at calculation time.
          var colorTheme = mySolution.GetComponent<JetBrains.Application.UI.Components.Theming.ITheming>()
            .ColorThemeManager.CurrentTheme.Value;

          // All adornments share the same start-of-line token, with one for each returned value
          // that passed the checks.
          Adornments.Add(new Adornment(endOfStringNode.CreateTreeElementPointer(), property,
            action.Action, colorTheme));
        });
      }
    }
  }
}
