using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Core;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.MelbeTra.Feature.Services.Debugger;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.TextControl;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment.Calculators
{
  /// <summary>
  /// Builds inline value adornments for the locals of the paused frame that are declared on the
  /// frame's current line, ordered by their position in the source.
  /// </summary>
  internal class LocalValuesAdornmentCalculator : AdornmentCalculatorBase
  {
    [NotNull] private readonly ShellLocks myShellLocks;
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly DebuggerLocalSymbolProvider myLocalSymbolProvider;
    [NotNull] private readonly VsDebuggerSettings myDebuggerSettings;
    [NotNull] private readonly MapTextControlIdsToTextViews myTmpTextControlBackendFrontendMapping;
    [NotNull] private readonly IEventProvider myEventProvider;
    private ITextControlManager myTextControlManager;

    public LocalValuesAdornmentCalculator([NotNull] ShellLocks shellLocks,
      [NotNull] ISolution solution,
      [NotNull] DebuggerLocalSymbolProvider localSymbolProvider,
      [NotNull] VsDebuggerSettings debuggerSettings,
      [NotNull] MapTextControlIdsToTextViews tmpTextControlBackendFrontendMapping,
      [NotNull] IEventProvider eventProvider,
      ITextControlManager textControlManager)
    {
      myShellLocks = shellLocks;
      mySolution = solution;
      myLocalSymbolProvider = localSymbolProvider;
      myDebuggerSettings = debuggerSettings;
      myTmpTextControlBackendFrontendMapping = tmpTextControlBackendFrontendMapping;
      myEventProvider = eventProvider;
      myTextControlManager = textControlManager;
    }

    public override async Task CalculateAsync(JetBrains.Lifetimes.Lifetime lifetime, ITextControl editor, FramePosition frame,
      IProjectFile projectItem, IPsiSourceFile psiSourceFile)
    {
      // We have to take into account that evaluation of lazy evaluated debuggers (LINQ, lazy collections)
      // causes ContinueDebugging, so the order of execution is different from the order the code takes.
      // This leads to DocumentVersion being changed, WinFormsEditorSnapshotAdapter.TryGetEditorSnapshot
      // returns NULL for these versions => crash in adornment mechanism.
      // Therefore we first collect all DebugProperty2, then add adornments.
      await myShellLocks.Tasks.YieldToIfNeeded(lifetime, Scheduling.MainThread);
      var theme = mySolution.GetComponent<ITheming>().ColorThemeManager.CurrentTheme.Value;

      // Clearing happens on the main thread before any await that could let a stale result be
      // shown alongside new ones.
      Adornments.Clear();// remove existing adornments
      var allowImplicitFunctionEvaluation =
        await TaskUtil.ExecuteWithDefaultScheduler(() => myDebuggerSettings.AllowImplicitFunctionEvaluation);

      DebugProperty2 locals =
        await DebugProperty2.CreateFromStackFrameAsync(lifetime, frame.Frame, allowImplicitFunctionEvaluation,
          mySolution.GetSettingsStore());
      // Without locals nothing is added, so the frame ends up with no adornments at all.
      if(locals != null) // locals may be NULL if IDebugProperty2.CreateFromStackFrameAsync times out
      {
        // The property tree lives only as long as this calculation; ending the lifetime disposes
        // it.
        lifetime.AddDispose(locals);

        // Children are built off the main thread because evaluation can be slow and may resume the
        // debuggee.
        await myShellLocks.Tasks.YieldTo(lifetime, Scheduling.FreeThreaded);
        // do not take too long in Read section, because it's it main thread
        await locals.BuildChildrenAsync(lifetime);

        await myShellLocks.Tasks.YieldTo(lifetime, Scheduling.MainThread);

        // Both offsets come from the frame's line number, read under a read lock; only
        // declarations ending before the end of that line, line break included, get an adornment.
        var endLineOffset = new DocumentOffset();
        var documentOffset = new DocumentOffset();
        ReadLockCookie.Execute(() =>
        {
          endLineOffset =
            editor.Document.GetLineEndDocumentOffsetWithLineBreak(new Int32<DocLine>(
              (int) frame.CurrentFramePropeties.LineNumber));
          documentOffset = editor.Document.GetLineStartDocumentOffset(
            new Int32<DocLine>((int) frame.CurrentFramePropeties.LineNumber));
        });

        // These are valid even if priortizing executes a continuation
        // In this case context can be different than the context from CalculateAsync as we don't wait till calculation is complete.
        var locals_ = new LocalList<Adornment>();

        foreach(IDebugProperty local in locals.GetChildren())
        {
          var name = ((DebugProperty2)local).GetName();
          // Children without a name are skipped rather than looked up as declarations.
          if(name == null) continue; // ex parameters

          // The range is the empty range at the start of the current line; the symbol provider
          // resolves the named local from there.
          var documentRange = new DocumentRange(documentOffset);
          var localDeclaration =
            ReadLockCookie.Execute(() =>
            {
              using(CompilationContextCookie.GetOrCreate(documentRange.Document.GetContext(mySolution)))
                return myLocalSymbolProvider.FindLocalDeclarationAt(psiSourceFile, documentRange, name);
            });

          if(localDeclaration != null)
            ReadLockCookie.Execute(() =>
            {
              var treeNode = localDeclaration.Item1;
              if(treeNode == null) return;
              var treeNodePointer = treeNode.CreateTreeElementPointer();
              // The data tip is built lazily from the frame and the local's name, so it is
              // evaluated when the action runs, not here.
              var debugAdornmentAction = new DebugAdornmentAction(lifetime, treeNodePointer,
                _ => DebugDataTipDescriptor.LocalDebugDataTipTreeModel.Create(
                  // note that original frame.Frame can be invalid
                  lifetime, mySolution, myDebuggerSettings, frame.Frame, ((DebugProperty2)local).GetName()),
                mySolution, myEventProvider,
                myTmpTextControlBackendFrontendMapping,
                myTextControlManager
              );

              // Declarations reaching past the current line are dropped, so only that line is
              // adorned.
              if(treeNode.GetDocumentEndOffset() < endLineOffset)
                locals_.Add(new Adornment(treeNode.CreateTreeElementPointer(), (DebugProperty2)local,
                  debugAdornmentAction.Action,
                  theme
                ));
            });
        }

        // Adornments are collected first and published in one step, sorted by tree start offset; a
        // node whose pointer no longer resolves sorts by null.
        ReadLockCookie.Execute(() => { Adornments.AddRange(locals_.ResultingList().OrderBy(adornment => adornment.TreeNodePointer.GetTreeNode()?.GetTreeStartOffset())); });
      }
    }
  }
}
