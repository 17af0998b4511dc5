using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Core;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment.Calculators;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive;
using JetBrains.MelbeTra.Feature.Services.Debugger;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi.VB;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading.Tasks;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.AI
{
  /// <summary>
  /// Produces at most one custom control, the exception explanation, for the node at the current
  /// frame; it never adds plain adornments.
  /// </summary>
  public class ExceptionExplanationAdornmentCalculator : AdornmentCalculatorBase
  {
    [NotNull]
    private readonly ISolution mySolution;
    [NotNull]
    private readonly ShellLocks myShellLocks;
    private readonly ILog myLogger = Log.GetLog<ExceptionExplanationAdornmentCalculator>();

    [CanBeNull]
    private readonly IExplainExceptionAdornmentFactory myExplainExceptionAdornmentFactory;

    /// <summary>
    /// When the factory is absent, a fresh read-only property that is always false is returned, so
    /// callers can read or subscribe without a null check.
    /// </summary>
    public IProperty<bool> IsFeatureEnabled => myExplainExceptionAdornmentFactory?.IsExplainExceptionEnabled
                                               ?? new Property<bool>("ExplainException::Disabled", false).EnsureReadonly(
                                                 new StandardPreconditions.ReadonlyToken("Missing zone for this feature."));

    public ExceptionExplanationAdornmentCalculator([NotNull] ISolution solution, [NotNull] ShellLocks shellLocks)
    {
      mySolution = solution;
      myShellLocks = shellLocks;
      myExplainExceptionAdornmentFactory = mySolution.TryGetComponent<IExplainExceptionAdornmentFactory>();
    }

    public override async Task CalculateAsync(
      Lifetime lifetime,
      ITextControl editor,
      FramePosition frame,
      IProjectFile projectItem,
      IPsiSourceFile psiSourceFile)
    {
      // Results from an earlier run are dropped first, so every early return below leaves both
      // collections empty.
      Adornments.Clear();
      CustomControls.Clear();

      if (myExplainExceptionAdornmentFactory == null)
      {
        myLogger.Warn("Explain Exception is not loaded.");
        return;
      }

      if (!IsFeatureEnabled.Value)
      {
        myLogger.Verbose("Explain Exception is disabled.");
        return;
      }

      // Nothing is shown unless the debugger is currently stopped on a thrown exception.
      var exceptionMonitor = await mySolution.GetComponentAsync<IVsManagedExceptionMonitor>(default(TaskPriority));
      if (exceptionMonitor.CurrentException.Maybe.ValueOrDefault == null)
      {
        myLogger.Info("Exception is not thrown");
        return;
      }

      // BackgroundTab will be stuck if it will be called via lifetime.StartMainRead
      await myShellLocks.Tasks.YieldTo(lifetime);
      // The code after this point runs on the thread the shell locks hand over, and GetTreeNode
      // takes a read lock there.
      await myShellLocks.Tasks.YieldToIfNeeded(lifetime);

      var treeNode = GetTreeNode(editor, frame, projectItem);
      if (treeNode == null)
      {
        return;
      }

      myLogger.Trace("Control is created");
      CustomControls.Add(new ExplainExceptionControl(lifetime, treeNode.CreateTreeElementPointer(), editor,
        myExplainExceptionAdornmentFactory));
    }

    /// <summary>
    /// Returns null when no C# or VB PSI file covers the frame range, or when no node is found at
    /// that range.
    /// </summary>
    private static ITreeNode GetTreeNode(
      ITextControl editor,
      FramePosition frame,
      IProjectFile psiSourceFile)
    {
      ITreeNode? treeNode = null;
      var range = PredictiveDebugger.GetDocumentRange(frame.Frame, editor.Document);
      // PSI files and trees are read only under the read lock; the range is computed before the
      // lock is taken.
      using (ReadLockCookie.Create())
      {
        var sourceFile = Assertion.NotNull(psiSourceFile.ToSourceFile(), "psiSourceFile.ToSourceFile()");
        foreach (var psiFile in sourceFile!.GetPsiServices().Files.GetPsiFiles<KnownLanguage>(
                   sourceFile, range, PsiLanguageCategories.All))
        {
          // Only the first C# or VB file is used; PSI files in other languages that cover the
          // range are skipped.
          if (psiFile.Language.IsLanguage(CSharpLanguage.Instance) ||
              psiFile.Language.IsLanguage(VBLanguage.Instance))
          {
            treeNode = psiFile.FindNodeAt(range);
            break;
          }
        }
      }

      return GetMostLeftNonTokenSibling(treeNode);
    }

    /// <summary>
    /// Find the left most non-token sibling.
    /// Assumes trees with left-associative operators, which is true for C#.
    /// Needed, because if at a frame we have an exception like this:
    /// throw new Exception() * 2;
    ///             ^ We are on a new operator, which holds the entire expression.
    /// </summary>
    private static ITreeNode? GetMostLeftNonTokenSibling(ITreeNode? node)
    {
      ITreeNode? current = node;
      // Each pass moves to the first non-token child, skipping leading tokens such as keywords or
      // '(', and current keeps the deepest node reached; a node with no such child ends the walk.
      while (node != null)
      {
        current = node;
        // Inside a catch clause the keyword is returned, so the control is placed at "catch" and
        // not inside the clause.
        if (node is ICatchClause cc)
          return cc.CatchKeyword;
        node = node.FirstChild;
        while (node is ITokenNode && node != null)
          node = node.NextSibling;
      }

      return current;
    }
  }
}
