/*
 * Evaluates C# expressions in a paused Visual Studio stack frame for the predictive debugger, and
 * keeps the results reachable by storing them inside the debuggee. A debuggee-side `List<object>`
 * named `__pd` holds saved values. CreateVariable creates it and ResetVariable clears it. Each
 * value is wrapped in a one-element array of its static type, so it is read back with `(( (T[])
 * __pd[i])[0])` and keeps that type; generic enumerables go into numbered locals `__enN` instead.
 * Expressions are built with the C# element factory under a read lock, stored through the debug
 * evaluator, and read back by parsing them in the frame's expression context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Evaluation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Interop;
using JetBrains.Util;
using JetBrains.VsIntegration.IDE.Debugger;
using Microsoft.VisualStudio.Debugger.Interop;


namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  
  public class VSExpressionEvaluator : IExpressionEvaluator
  {
    /// <summary>
    /// Looked up by name in the frame's children by CreateVariable and searched for in read-back
    /// error texts.
    /// </summary>
    private const string VariableName = "__pd";
    /// <summary>
    /// Run by CreateVariable; element type `object` lets arrays of any element type share one list.
    /// </summary>
    private const string CreateVariableExpression = "var __pd = new System.Collections.Generic.List<System.Object>();";
    /// <summary>
    /// Run by ResetVariable; the variable stays declared, so indices of later adds restart at zero.
    /// </summary>
    private const string ClearVariable = "__pd.Clear();";
    private const string AddNewArrayWithValue = "__pd.Add(new $0 { $1 })";
    private const string AddNewArrayWithDefault = "__pd.Add(new $0 { default })";
    private const string GetFromArrayTemplate = "(( ($0) __pd[$1])[0])";
    private const string GetOutVariable = "(( ($0) __pd[$1])[0])";
    private const string SaveToVariableTemplate = "__pd.Add(new $0 { $1 })";
    private const string GetFromVariableTemplate = "(( ($0) __pd[$1])[0])";
    private const string VariableCountExpression = "__pd.Count";
    private const string LastElementIndex = "__pd.Count - 1";

    /// <summary>
    /// Frame and lifetime are replaced together by UpdateFrame; all later evaluations and lifetime
    /// registrations use the current pair.
    /// </summary>
    private Lifetime myLifetime;
    [NotNull] private IDebugStackFrame2 myFrame;

    /// <summary>
    /// Incremented when CreateVariable finds or creates the list and when ResetVariable clears it,
    /// so it counts generations of the list's contents.
    /// </summary>
    public int TimeStamp { get; private set; }

    /// <summary>
    /// Maps type-parameter short names to types; filled by InitTypeVariables and empty until then.
    /// </summary>
    [NotNull] private IDictionary<string, IType> myTypeVariables = EmptyDictionary<string, IType>.InstanceDictionary;

    internal VSExpressionEvaluator(Lifetime lifetime, [NotNull] IDebugStackFrame2 frame, [NotNull] ISolution solution,
      [NotNull] SyncEvaluator evaluator, [CanBeNull] IDebugEvaluator dkmEvaluator,
      [NotNull] VsPredictiveImpureValidator predictiveImpureValidator, [NotNull] ShellLocks locks)
    {
      myFrame = frame;
      mySolution = solution;
      myEvaluator = evaluator;
      myDkmEvaluator = dkmEvaluator;
      myLifetime = lifetime;
      // EvaluateAsyncInternal runs its continuations on this scheduler, so results are wrapped on
      // the main thread.
      myScheduler = locks.Tasks.GuardedMainThreadScheduler;
      myLocks = locks;
      myLogger = Log.GetLog<VSExpressionEvaluator>();
      myPureness = predictiveImpureValidator;
    }
    
    /// <summary>
    /// These overloads default to a pure evaluation, which adds the no-side-effects flag in
    /// EvaluateAsyncInternal.
    /// </summary>
    public Task<IPredictiveEvaluation> EvaluateAsync(ITreeNode expression) => EvaluateAsync(expression, true);
    public Task<IPredictiveEvaluation> EvaluateAsync(ITreeNode node, bool pure) => EvaluateAsync(node, pure, false);

    internal async Task<IPredictiveEvaluation> EvaluateAsync(ITreeNode node, bool pure, bool isShortenEnumerable)
    {
      // Debugger interop calls are made on the main thread, so control moves there first.
      await myLocks.Tasks.YieldToIfNeeded(myLifetime, Scheduling.MainThreadAffinitized);
      var evaluation = await EvaluateAsyncInternal(node, pure, isShortenEnumerable);

      return MakeSaved(evaluation, node);
    }

    [NotNull]
    private IPredictiveEvaluation MakeSaved([NotNull] VSPredictiveEvaluation evaluation, [NotNull] ITreeNode node)
    {
      // Only reference expressions, such as a local name or `__pd.Count`, get the saved-evaluation
      // decorator; any other node is returned as the raw evaluation.
      var referenceExpression = node as IReferenceExpression;
      return referenceExpression != null
        // MelbeTra disable once RedundantCast
        ? new SavedEvaluationDecorator(evaluation, referenceExpression, this)
        : (IPredictiveEvaluation)evaluation;
    }

    /// <summary>
    /// Appends a `T[]` slot to `__pd` (filled with `value` or `default`), finds the slot's index,
    /// then reads it back with a typed get expression so callers can refer to that slot later.
    /// </summary>
    public async Task<IPredictiveSavedEvaluation> CreateOutVariable([NotNull] IType type, [NotNull] ITreeNode factoryNode,
      [CanBeNull] IExpression value = null)
    {
      ICSharpExpression expression = null;
      ITypeUsage typeUsage = null;
      var factory = CSharpElementFactory.GetInstance(factoryNode);
      myLocks.ExecuteWithReadLock(() =>
      {
        // Let CompilationContext is resolve context of the node (cf RSRP-473438).
        using (factoryNode.GetResolveContext().GetOrCreate())
        {
          // The value sits under `object` in the list, and the read-back cast to `T[]` restores T.
          var arrayTypeOfT = TypeFactory.CreateArrayType(type, 1);
          typeUsage = factory.CreateTypeUsage(arrayTypeOfT.GetLongPresentableName(CSharpLanguage.Instance));

          // Without a value the slot holds `default` of T, e.g. null for a reference type or 0 for
          // `int`.
          if (value == null)
          {
            expression = factory.CreateExpression($"__pd.Add(new $0 {{ default }})", typeUsage);
          }
          else
          {
            expression = factory.CreateExpression("__pd.Add(new $0 { $1 })", typeUsage, value);
          }
        }
      });

      await myLocks.Tasks.YieldToIfNeeded(myLifetime, Scheduling.MainThreadAffinitized);
      // With no debug evaluator, awaiting the faulted task throws a plain Exception that this
      // catch does not match, so it reaches the caller; only a timeout becomes a placeholder
      // result.
      try
      {
        // Заполняем `__pd` новым значением.
        await (myDkmEvaluator?.EvaluateExpression(myLifetime, myFrame, expression.GetText()) ??
               Task.FromException(new Exception()));
      }
      catch (TimeoutException)
      {
        return new TimeOutSavedEvaluation(factoryNode.GetProject(), factoryNode.GetPsiModule());
      }

      // Leaves the main thread; each EvaluateAsync below moves back there on its own.
      await myLocks.Tasks.YieldTo(myLifetime, Scheduling.FreeThreaded);

      var countExpression = myLocks.ExecuteWithReadLock(() =>
      {
        // Let CompilationContext is resolve context of the node (cf RSRP-473438).
        using (factoryNode.GetResolveContext().GetOrCreate())
        {
          // Add appends at the end, so the new slot is count minus one: a list that held 3 values
          // now holds 4, and the slot is 3.
          return factory.CreateExpressionAsIs("__pd.Count - 1");
        }
      });
      var lastEvaluation = await EvaluateAsync(countExpression);
      // `__pd.Count - 1` is not a reference expression, so EvaluateAsync returns it undecorated
      // and this cast holds; with no get expression the result only carries the error.
      if (lastEvaluation.Error != null)
      {
        return new VSPredictiveSavedEvaluation((VSPredictiveEvaluation)lastEvaluation, null, this);
      }

      var getExpression = myLocks.ExecuteWithReadLock(() =>
      {
        // Let CompilationContext is resolve context of the node (cf RSRP-473438).
        using (factoryNode.GetResolveContext().GetOrCreate())
        {
          // The evaluated index text fills `$1`, e.g. `(( (T[]) __pd[3])[0])`.
          return factory.CreateExpression("(( ($0) __pd[$1])[0])", typeUsage, lastEvaluation.Value);
        }
      });

      var predictiveEvaluation = await EvaluateAsync(getExpression);

      // Keeping the get expression lets the same slot be re-read later.
      return new VSPredictiveSavedEvaluation((VSPredictiveEvaluation)predictiveEvaluation, getExpression, this);
    }

    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly SyncEvaluator myEvaluator;
    [NotNull] private readonly TaskScheduler myScheduler;
    [NotNull] private readonly ShellLocks myLocks;
    [NotNull] private readonly ILog myLogger;
    [NotNull] private readonly VsPredictiveImpureValidator myPureness;
    [CanBeNull] private readonly IDebugEvaluator myDkmEvaluator;
    /// <summary>
    /// Numbers the `__enN` locals; CreateVariable resets it to zero when the frame has no `__en1`.
    /// </summary>
    [NotNull] private int myEnumerableVariablesCounter;

    /// <summary>
    /// Chooses how a value is stored: in a `__pd` slot for ordinary types, or in a new `__enN`
    /// local for generic enumerables.
    /// </summary>
    public Task<IPredictiveSavedEvaluation> EvaluateAndSaveAsync(ICSharpExpression expression, IType type = null)
    {
      bool isEnumerable;
      using (myLocks.UsingReadLock())
      using (expression.GetResolveContext().GetOrCreate())
      {
        // The type check needs both the read lock and the expression's resolve context.
        isEnumerable = expression.Type().IsGenericIEnumerable();
      }

      // The counter is incremented in the second argument and read in the third. From 0, the
      // statement is `var __en1 = $0;` and the get expression is `__en1`. `{{ $1 }}` yields
      // literal braces.
      return EvaluateAndSaveImpl(expression,
        !isEnumerable
          ? $"__pd.Add(new $0 {{ $1 }})"
          : $"var __en{++myEnumerableVariablesCounter} = $0;",
        !isEnumerable
          ? $"(( ($0) __pd[$1])[0])"
          : $"__en{myEnumerableVariablesCounter}", type, isEnumerable);
    }

    /// <summary>
    /// Always uses the `__pd` slot path, even for enumerable values.
    /// </summary>
    public Task<IPredictiveSavedEvaluation> EvaluateToRef(ICSharpExpression expression, IType type = null)
    {
      return EvaluateAndSaveImpl(expression, "__pd.Add(new $0 { $1 })", "(( ($0) __pd[$1])[0])", type);
    }


    /// <summary>
    /// Evaluates an indexer access on a saved object. A pure indexer's value is stored with the
    /// element's scalar type; otherwise the access is only evaluated in place.
    /// </summary>
    public Task<IPredictiveSavedEvaluation> EvaluateChild(IPredictiveSavedEvaluation obj,
      DeclaredElementInstance<IndexDebuggerElement> elementInstance, DebuggerState2 state)
    {
      var expression = obj.CreateElementAccessExpression(elementInstance, state);

      if (myPureness.ValidatePureness(elementInstance.Element.Element) == PredictiveImpureValidator.Pureness.Pure)
      {
        // The scalar type may still mention type parameters of the indexer's owner; applying the
        // instance substitution gives the concrete element type.
        var elementType = elementInstance.Element.Element.Type()?.GetScalarType();
        using (ReadLockCookie.Create())
        {
          elementType = elementInstance.Substitution.Apply(elementType);
        }

        return EvaluateAndSaveAsync(expression, elementType);
      }

      // An impure indexer is not re-run by a store step; it is evaluated once with the default
      // pure flag and not kept in `__pd`.
      return EvaluateToSave(expression);
    }

    /// <summary>
    /// Same split as the indexer overload, for a type member, typed through the saved object's
    /// resolve context.
    /// </summary>
    public Task<IPredictiveSavedEvaluation> EvaluateChild(IPredictiveSavedEvaluation obj,
      TypeMemberInstance elementInstance)
    {
      var expression = obj.CreateChildExpression(elementInstance);

      if (myPureness.ValidatePureness(elementInstance.Member) == PredictiveImpureValidator.Pureness.Pure)
      {
        return EvaluateAndSaveAsync(expression,
          elementInstance.Type(EvaluationEx.GetResolveContext(obj)));
      }

      return EvaluateToSave(expression);
    }

    /// <summary>
    /// If EvaluateAsync already returned a saved evaluation it is used as is; otherwise the raw
    /// evaluation is wrapped, with the expression itself as the way to re-read it.
    /// </summary>
    private async Task<IPredictiveSavedEvaluation> EvaluateToSave(ICSharpExpression expression)
    {
      var evaluation = await EvaluateAsync(expression);
      return evaluation as IPredictiveSavedEvaluation ??
             new VSPredictiveSavedEvaluation((VSPredictiveEvaluation)evaluation, expression, this);
    }

    // Чтобы полуить приверный тип объекта, заранее сохраняем переменную в __pd расширяя массив,
    // в результатей мы получаем следующее выражение: `(( ($0) __pd[$1])[0])`
    private async Task<IPredictiveSavedEvaluation> EvaluateAndSaveImpl(ICSharpExpression expression, string evaluateTemplate,
      string getTemplate, IType type = null, bool isGenericEnumerable = false)
    {
      // The store step runs only through the debug evaluator, so without one this path cannot
      // proceed.
      if (myDkmEvaluator == null)
      {
        throw new InvalidOperationException();
      }

      string typeString = null;
      var factory = CSharpElementFactory.GetInstance(expression);

      ITreeNode evaluate = null;
      ICSharpExpression getExpression = null;
      ICSharpExpression countExpression = null;
      ITypeUsage typeUsage = null;
      myLocks.ExecuteWithReadLock(() =>
      {
        // Let CompilationContext is resolve context of the node (cf RSRP-473438).
        using (expression.GetResolveContext().GetOrCreate())
        {
          // A supplied type overrides the expression's own type, which lets child evaluations
          // store a substituted element or member type.
          var arrayTypeOfT = TypeFactory.CreateArrayType(type ?? expression.Type(), 1);

          typeString = arrayTypeOfT.GetLongPresentableName(CSharpLanguage.Instance);

          typeUsage = factory.CreateTypeUsage(typeString);
          // The enumerable template is a declaration, so it needs a statement rather than an
          // expression node.
          if (isGenericEnumerable)
          {
            evaluate = factory.CreateStatement(evaluateTemplate, expression);
          }
          else
          {
            evaluate = factory.CreateExpression(evaluateTemplate, typeUsage,
              expression);
          }

          // `__pd.Count` is a reference expression, so its evaluation may come back decorated;
          // that is why WrapCountError unwraps decorators.
          countExpression = factory.CreateExpressionAsIs("__pd.Count");
        }
      });

      // The count before the add is the index the new element will take.
      var countBefore = await EvaluateAsync(countExpression);
      if (countBefore.Error != null)
      {
        return WrapCountError(countBefore);
      }

      myLogger.Verbose("Predictive list count before evaluation is {0}.", countBefore.Value);

      // The debug evaluator call is made on the main thread.
      await myLocks.Tasks.YieldToIfNeeded(myLifetime, Scheduling.MainThreadAffinitized);

      // Заполняем `__pd` новым значением, чтобы после выяснить, какой тип был получен.
      IDebugEvaluatorResult result;
      try
      {
        result = await myDkmEvaluator.EvaluateExpression(myLifetime, myFrame, evaluate.GetText());
      }
      catch (TimeoutException)
      {
        return new TimeOutSavedEvaluation(expression.GetProject(), expression.GetPsiModule());
      }

      // Leaves the main thread; the EvaluateAsync calls below move back there themselves.
      await myLocks.Tasks.YieldTo(myLifetime, Scheduling.FreeThreaded);;

      // A thrown expression leaves nothing to read back, so ProcessException builds a result
      // carrying the error.
      if (result.IsException)
      {
        return await ProcessException(expression, factory);
      }
      
      myLogger.Verbose("Add to predictive list is evaluated.");
      
      var countAfter = await EvaluateAsync(countExpression);
      if (countAfter.Error != null)
      {
        // The error wrapped here comes from the count read after the add.
        return WrapCountError(countAfter);
      }

      myLogger.Verbose("Predictive list count after evaluation is {0}.", countAfter.Value);

      // A successful add must grow the list by exactly one: before "5", after "6". Any other
      // change means the slot index is unreliable. Enumerable stores declare a local and leave the
      // count alone.
      if (!isGenericEnumerable && !result.IsException && int.Parse(countAfter.Value) != int.Parse(countBefore.Value) + 1)
      {
        throw new InvalidOperationException("Evaluation failed without result.");
      }

      myLocks.ExecuteWithReadLock(() =>
      {
        // Let CompilationContext is resolve context of the node (cf RSRP-473438).
        using (expression.GetResolveContext().GetOrCreate())
        {
          if (isGenericEnumerable)
          {
            getExpression = factory.CreateExpressionAsIs(getTemplate!);
          }
          else
          {
            // The count before the add is the new slot's index, e.g. "5" gives `(( (T[])
            // __pd[5])[0])`.
            getExpression = factory.CreateExpression(getTemplate!, typeUsage,
              countBefore.Value);
          }
        }
      });

      IPredictiveEvaluation evaluation;
      if (isGenericEnumerable)
      {
        // The new `__enN` local is read through the frame's property tree on the main thread
        // rather than by parsing an expression.
        await myLocks.Tasks.YieldTo(myLifetime, Scheduling.MainThreadAffinitized);;

        var frame = await DebugProperty2.CreateFromStackFrameAsync(myLifetime, myFrame, lightly: true,
          mySolution.GetLazySettingsStore());

        // The frame property stays alive for the evaluator's lifetime because the returned
        // evaluation holds its child.
        myLifetime.OnTermination(frame.DisposeDontReleaseVsProperty);
        await frame.BuildChildrenAsync(myLifetime);

        // For enumerables `getTemplate` is the local's name, e.g. `__en1`.
        var variable = frame.LookupChild(getTemplate);

        await variable.BuildChildrenAsync(myLifetime);

        // We have to reevaluate this thingy again due to some weird way it is implemented in Predictive Debugger
        var resultsView = variable.LookupChild("Results View");
        // When present, the "Results View" node's children are built too, so the enumerated items
        // are available to the evaluation.
        if (resultsView != null)
        {
          await resultsView.BuildChildrenAsync(myLifetime);
        }


        evaluation = new VSPredictiveEvaluation(variable, expression.GetPsiModule(), expression.GetProject(), this,
          isGenericEnumerable);
      }
      else
      {
        evaluation = await EvaluateAsync(getExpression);
      }

      var error = evaluation?.Error;
      // An out-of-range error that mentions `__pd` means the slot was missing when read back, e.g.
      // after the list was cleared.
      if (error != null && error.Contains(VariableName) && error.Contains("ArgumentOutOfRangeException"))
      {
        myLogger.Warn("Evaluation failed to receive from list.");
      }
      else
      {
        myLogger.Info("Evaluation received from list.");
      }

      // MelbeTra disable once RedundantCast
      return evaluation as IPredictiveSavedEvaluation ?? new VSPredictiveSavedEvaluation((VSPredictiveEvaluation)evaluation,
        getExpression, this);
    }

    /// <summary>
    /// Logs a failed count read and returns it as a saved evaluation with no get expression. If the
    /// evaluation is a decorator, its implementation is used so the cast to VSPredictiveEvaluation
    /// can succeed.
    /// </summary>
    private IPredictiveSavedEvaluation WrapCountError(IPredictiveEvaluation countBefore)
    {
      myLogger.Error($"Count evaluation failed with error: {countBefore.Error}.");
      // MelbeTra disable once RedundantCast
      if (countBefore is IPredictiveEvaluationDecorator decor)
        countBefore = decor.Implementation;

      return new VSPredictiveSavedEvaluation((VSPredictiveEvaluation)countBefore, null, this);
    }

    /// <summary>
    /// Builds a result for an expression that threw: the stored get expression throws whenever it
    /// is re-evaluated, and the error comes from re-running the original expression.
    /// </summary>
    private async Task<IPredictiveSavedEvaluation> ProcessException(ICSharpExpression expression,
      CSharpElementFactory factory)
    {
      var getExpression = myLocks.ExecuteWithReadLock(() =>
      {
        // Let CompilationContext is resolve context of the node (cf RSRP-473438).
        using (expression.GetResolveContext().GetOrCreate())
        {
          return
            factory.CreateExpressionAsIs(
              "default(System.Object) ?? throw new System.Exception(\"Predictive Debugger Exception Substitution\")");
        }
      });

      await myLocks.Tasks.YieldToIfNeeded(myLifetime, Scheduling.Reentrant);

      // The re-run is impure, without the no-side-effects flag, so the same path that threw during
      // the store runs again and its error is captured.
      var computeError = await EvaluateAsyncInternal(expression, false);

      return new VSPredictiveSavedEvaluation(computeError, getExpression, this);
    }
    
    /// <summary>
    /// Ensures `__pd` exists in the current frame before values are stored; with no debug evaluator
    /// it only logs.
    /// </summary>
    internal async Task CreateVariable()
    {
      if (myDkmEvaluator == null)
      {
        myLogger.Error("Dkm debugger component is not initialized.");
        return;
      }

      // The full frame property is built here, and disposing the nested lifetime at the end of
      // this block releases it.
      using (var ld = Lifetime.Define(myLifetime))
      {
        var property = await DebugProperty2.CreateFromStackFrameAsync(ld.Lifetime, myFrame, lightly: false,
          mySolution.GetLazySettingsStore());

        ld.Lifetime.AddDispose(property);

        await property.BuildChildrenAsync(myLifetime);

        // When the frame has no __en1 the enumerable locals are absent, so numbering restarts at
        // zero to keep names in step with what the debuggee holds.
        if (property.LookupChild("__en1") == null)
        {
          myEnumerableVariablesCounter = 0;
        }

        // An existing list is reused as is; only the timestamp moves on.
        if (property.LookupChild(VariableName) != null)
        {
          myLogger.Verbose("Predictive variable has already created.");
          ++TimeStamp;
          return;
        }
      }

      ++TimeStamp;
      const int amountOfAttempts = 4;
      var exceptions = new LocalList<Exception>(amountOfAttempts);
      // Up to four creation attempts; the first success ends the loop. E.g. one failure then a
      // success leaves one exception and nothing is thrown.
      for (var i = 0; i < amountOfAttempts; i++)
      {
        try
        {
          await myDkmEvaluator.EvaluateExpression(myLifetime, myFrame, CreateVariableExpression);
        }
        catch (Exception ex)
        {
          exceptions.Add(ex);
          continue;
        }
        // break when compiled for variable created
        break;
      }

      // Only when all four attempts fail is every collected exception thrown together.
      if (exceptions.Count == amountOfAttempts)
      {
        throw new AggregateException("Dkm Variable creation failed.", exceptions.ToArray());
      }
    }

    /// <summary>
    /// Empties the list and bumps the timestamp; with no debug evaluator it completes at once with
    /// the list untouched.
    /// </summary>
    internal Task ResetVariable()
    {
      ++TimeStamp;

      return myDkmEvaluator?.EvaluateExpression(myLifetime, myFrame, ClearVariable) ?? Task.CompletedTask;
    }
    
    /// <summary>
    /// Parses the expression text in the frame's expression context and evaluates it, with a
    /// timeout, through the synchronous evaluator. The result is wrapped on the main-thread
    /// scheduler.
    /// </summary>
    private Task<VSPredictiveEvaluation> EvaluateAsyncInternal(ITreeNode expression, bool pure, bool isShortenEnumerable = false)
    {
      if (!SafeDebugExpressionContextHolder.TryCreateFromStackFrame(myFrame, out var expressionContextHolder))
      {
        throw new Exception("debug expression context holder");
      }

      // The nested lifetime owns the context holder until the continuation disposes it.
      var nested = myLifetime.CreateNested();
      nested.Lifetime.AddDispose(expressionContextHolder);

      // Radix 10 makes numeric results, such as list counts, come back in decimal, which int.Parse
      // in EvaluateAndSaveImpl reads.
      expressionContextHolder.Instance.ParseText(expression.GetText(), enum_PARSEFLAGS.PARSE_EXPRESSION, 10,
        out var property, out string errorMessage, out _).AssertSucceeded();

      // Debugger events are suppressed for every evaluation; side effects are forbidden only when
      // `pure` is set.
      var evalFlags = enum_EVALFLAGS.EVAL_NOEVENTS;
      if (pure)
        evalFlags |= enum_EVALFLAGS.EVAL_NOSIDEEFFECTS;

      var taskProperty = myEvaluator.Evaluate(property, evalFlags, DebugProperty2.EVALUATION_TIMEOUT);

      return taskProperty.ContinueWith(task =>
      {
        // `task.Result` rethrows if the evaluation faulted, so the continuation fails in that
        // case.
        var result = DebugProperty2.CreateFromProperty(task.Result.NotNull(), null, null, expressionContextHolder, true,
          mySolution.GetSettingsStore());

        if (result == null)
          throw new Exception("property is null");
        
        // The wrapped property lives until the evaluator's lifetime ends, not just until this
        // continuation completes.
        myLifetime.OnTermination(result.DisposeDontReleaseVsProperty);
        nested.Dispose();
       
        return new VSPredictiveEvaluation(result, expression.GetPsiModule(), expression.GetProject(), this,
          isShortenEnumerable: isShortenEnumerable);
      }, myLifetime, TaskContinuationOptions.None, myScheduler);
    }

    /// <summary>
    /// Reads the frame's "Type variables" node and maps each child's name to a type resolved in the
    /// given source file's module; any absence leaves the map empty.
    /// </summary>
    public async Task InitTypeVariables([NotNull] IPsiSourceFile psiSourceFile)
    {
      await myLocks.Tasks.YieldToIfNeeded(myLifetime, Scheduling.MainThreadAffinitized);

      using var ld = myLifetime.CreateNested();

      var debugProperty2 = await DebugProperty2.CreateFromStackFrameAsync(ld.Lifetime, myFrame,
        lightly: true, mySolution.GetSettingsStore());
      ld.Lifetime.AddDispose(debugProperty2);

      await debugProperty2.BuildChildrenAsync(myLifetime);

      var localsVariable = debugProperty2.LookupChild("Type variables");
      if (localsVariable == null)
      {
        myTypeVariables = EmptyDictionary<string, IType>.InstanceDictionary;
        return;
      }

      await localsVariable.BuildChildrenAsync(myLifetime);

      var children = localsVariable.GetChildren();
      // A null or empty child list is treated like a missing node.
      if (children is not {Count: > 0})
      {
        myTypeVariables = EmptyDictionary<string, IType>.InstanceDictionary;
        return;
      }

      var types = new Dictionary<string, IType>(children.Count);
      using (psiSourceFile.GetResolveContext().GetOrCreate())
      {
        foreach (var property in children)
        {
          if (property is DebugProperty2 debugProperty)
          {
            // Children that are not DebugProperty2 are skipped; a repeated name makes
            // Dictionary.Add throw.
            types.Add(debugProperty.GetName(),
              TypeUtils.ToDeclaredType(debugProperty.GetValue(), psiSourceFile.PsiModule));
          }
        }
      }

      myTypeVariables = types;
    }

    /// <summary>
    /// Lookup by short name only; returns null when the name is unknown or InitTypeVariables found
    /// nothing.
    /// </summary>
    public IType GetTypeParameter(ITypeParameter typeParameter)
    {
      return myTypeVariables.TryGetValue(typeParameter.ShortName, out var result) ? result : null;
    }

    /// <summary>
    /// Rebinds the evaluator to a new frame and lifetime; the scheduler, evaluators and enumerable
    /// counter carry over.
    /// </summary>
    internal void UpdateFrame(Lifetime lifetime, [NotNull] IDebugStackFrame2 frame)
    {
      myLifetime = lifetime;
      myFrame = frame;
    }
  }
}
