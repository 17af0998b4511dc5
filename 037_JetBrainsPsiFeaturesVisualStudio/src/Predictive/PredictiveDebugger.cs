/*
 * Maps a Visual Studio stack frame to the C# syntax tree, builds a control-flow graph for the
 * enclosing function, and runs a walker that predicts execution past the current statement.
 * UpdateStackFrame must run first: it sets the current node, the evaluator, the graph and the
 * walker that CreateVariable, InitThis, ResetVariable, Predict and Continue then use. The graph is
 * rebuilt only when the function changes, when no flow element or walker is cached, or when the
 * caller asks. Results go into a top-level container, which reads the current declared element
 * back from this object.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeAnnotations;
using JetBrains.MelbeTra.Psi.ControlFlow;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Parsing;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Interop;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using JetBrains.VsIntegration.IDE.Debugger;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  internal class PredictiveDebugger
  {
    /// <summary>
    /// The statement node that UpdateStackFrame reaches by climbing from the frame's range.
    /// </summary>
    [CanBeNull]
    private ITreeNode myCurrentNode;

    [CanBeNull]
    private IControlFlowGraph myControlFlowGraph;

    [CanBeNull]
    private IControlFlowElement myControlFlow;

    [NotNull]
    private readonly DebuggerState2 myState;

    [CanBeNull]
    private ControlFlowWalker myWalker;

    [NotNull]
    private readonly CodeAnnotationsCache myCodeAnnotations;

    [NotNull]
    private readonly PredictiveDebuggerContainer myPrediction;

    [NotNull]
    private readonly ShellLocks myLocks;
    
    [NotNull]
    private readonly ILog myLog;

    private readonly ISolution mySolution;

    private VSExpressionEvaluator myEvaluator;

    [CanBeNull]
    public ITreeNode CurrentMethod { get; private set; }

    public IDeclaredElement CurrentDeclaredElement => (CurrentMethod as IDeclaration)?.DeclaredElement;

    public PredictiveDebuggerContainer Container => myPrediction;

    internal PredictiveDebugger(ISolution solution, CodeAnnotationsCache codeAnnotations,
      ShellLocks locks, ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> updateAdornmentsSignal,
      PredictiveAdornmentFactory adornmentFactory, PredictiveDebuggerContainer.CurrentCodeContainer currentInto)
    {
      mySolution = solution;
      myCodeAnnotations = codeAnnotations;
      myLocks = locks;
      myLog = Log.GetLog<PredictiveDebugger>();
      
      // Passing this lets the root container read CurrentDeclaredElement on demand.
      myPrediction = new PredictiveTopLevelContainer(updateAdornmentsSignal, adornmentFactory, currentInto, this);
      myState = new DebuggerState2();
    }

    /// <summary>
    /// Returns false if no C# node lies at the range, if climbing ends with no node, or if the
    /// solution has no IDebugEvaluator component; otherwise it returns true.
    /// </summary>
    public bool UpdateStackFrame(Lifetime lifetime, IDebugStackFrame2 frame, [NotNull] DocumentRange range,
      IProjectFile psiSourceFile, SyncEvaluator syncEvaluator, bool rebuildControlFlowGraph = false)
    {
      ITreeNode treeNode = null;
      
      using (ReadLockCookie.Create())
      {
        var sourceFile = psiSourceFile.ToSourceFile().NotNull("psiSourceFile.ToSourceFile()");
        // A source file can map to several PSI files, and the first C# one is searched for the
        // node at the range.
        foreach (var psiFile in sourceFile.GetPsiServices().Files.GetPsiFiles<CSharpLanguage>(sourceFile, range,
          PsiLanguageCategories.All))
        {
          if (psiFile.Language.IsLanguage(CSharpLanguage.Instance))
          {
            treeNode = psiFile.FindNodeAt(range);
            break;
          }
        }

        if (treeNode == null)
          return false;
      }

      // A brace's parent is a block, so without this step the climb below would stop at the brace
      // token instead of the first statement inside.
      if (treeNode?.NodeType == CSharpTokenType.LBRACE)
        treeNode = treeNode.GetNextMeaningfulToken();

      // Climbs until the node is a direct child of a block or top-level code, or is a declaration
      // statement. For example, an identifier in `x = a + b;` inside a method body climbs to that
      // expression statement.
      while (treeNode!= null)
      {
        var parent = treeNode.Parent;
        if (parent is IBlock or ITopLevelCode || treeNode is IDeclarationStatement)
          break;

        treeNode = treeNode.Parent;
      }

      myCurrentNode = treeNode;

      VsPredictiveImpureValidator validator = null;
      // Returns null when treeNode is null, which the next check then rejects.
      var method = Method(treeNode);
      if (myCurrentNode == null) return false;

      // The evaluator is created once and is later only moved to the new frame and lifetime. The
      // validator built here is reused below.
      if (myEvaluator == null) 
      {
        validator = new VsPredictiveImpureValidator(myCodeAnnotations, method.GetResolveContext());

        var evaluator = mySolution.TryGetComponent<IDebugEvaluator>();
        if (evaluator == null)
        {
          myLog.Warn("Cannot use Predictive Debugger in this version of Visual Studio.");
          return false;
        }
        
        myEvaluator = new VSExpressionEvaluator(lifetime, frame, mySolution, syncEvaluator, evaluator, validator!, myLocks);
      }
      else myEvaluator.UpdateFrame(lifetime, frame);

      // If the function is unchanged and a flow element and walker are cached, the previous graph
      // and flow element are kept.
      if (!method.Equals(CurrentMethod) || myControlFlow == null || myWalker == null || rebuildControlFlowGraph)
      {
        using (ReadLockCookie.Create())
        {
          CurrentMethod = method;
          myControlFlowGraph = ControlFlowBuilder.GetGraph(CurrentMethod);
          // May be null, and then Predict and Continue return an already completed task.
          myControlFlow = myControlFlowGraph?.BodyElement.FindByNode(myCurrentNode);
        }
      }

      // A new walker replaces the previous one on every call that has a graph.
      if (myControlFlowGraph != null)
      {
        var taskScheduler = myLocks.Tasks.Scheduler;
        validator ??= new VsPredictiveImpureValidator(myCodeAnnotations, method.GetResolveContext());
        (_, myWalker) = new PredictiveBuilder(lifetime, mySolution, myEvaluator,
          myPrediction, myState,
          validator, myCodeAnnotations, taskScheduler, myLog
        ).Build(myControlFlowGraph, myControlFlow);

      }
      myWalker?.SkipTo(myCurrentNode,
        CurrentMethod);
      
      return true;
    }

    public static DocumentRange GetDocumentRange(IDebugStackFrame2 frame, IDocument document)
    {
      HResultsEx.AssertSucceeded(frame.GetCodeContext(out var codeContext));
      HResultsEx.AssertSucceeded(codeContext.GetDocumentContext(out var documentContext));
      var startPositions = new TEXT_POSITION[1];
      var endPositions = new TEXT_POSITION[1];
      documentContext.GetStatementRange(startPositions, endPositions);
      var start = document.GetLineStartDocumentOffset((Int32<DocLine>) startPositions[0].dwLine) + (int) startPositions[0].dwColumn;
      var end = document.GetLineStartDocumentOffset((Int32<DocLine>) endPositions[0].dwLine) + (int) endPositions[0].dwColumn;
      return new DocumentRange(start, end);
    }

    public Task CreateVariable()
    {
      return myEvaluator.CreateVariable();
    }

    public Task InitTypeVariables(IPsiSourceFile psiSourceFile)
    {
      return myEvaluator.InitTypeVariables(psiSourceFile);
    }

    public Task InitThis()
    {
      return PredictiveUtils.InitThis(CurrentMethod, myState, myEvaluator);
    }

    public void InitHighlighters()
    {
      myPrediction.InitColors();
    }

    /// <summary>
    /// While the walker reports a pending continuation, the evaluator's variable is left untouched.
    /// </summary>
    public Task ResetVariable()
    {
      if (myWalker is {HasContinuation : true})
      {
        return Task.CompletedTask;
      }
      return myEvaluator.ResetVariable();
    }

    public Task Predict()
    {
      // With no graph or flow element there is nothing to walk.
      if (myControlFlowGraph == null || myControlFlow == null)
      {
        return Task.CompletedTask;
      }

      return myWalker.PredictAsync();
    }

    public Task Continue()
    {
      if (myControlFlowGraph == null || myControlFlow == null)
      {
        return Task.CompletedTask;
      }

      return myWalker.ContinueAsync();
    }

    /// <summary>
    /// Recurses through the parents, and the nearest function-like node wins. A lambda inside a
    /// method therefore yields the lambda, and the root yields null.
    /// </summary>
    private static ITreeNode Method(ITreeNode node)
    {
      return node switch
      {
        ICSharpFunctionDeclaration cSharpFunctionDeclaration => cSharpFunctionDeclaration,
        ILambdaExpression lambdaExpression => lambdaExpression,
        ILocalFunctionDeclaration localFunctionDeclaration => localFunctionDeclaration,
        ITopLevelCode topLevelCode => topLevelCode,
        null => null,
        _ => Method(node.Parent)
      };
    }
  }
}
