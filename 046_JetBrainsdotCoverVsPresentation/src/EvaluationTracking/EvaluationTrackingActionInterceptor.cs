/*
 * Before any dotCover action runs, this interceptor fires the evaluation tracker's entity-used
 * signal, so every action invocation counts as a use. The constructor throws if the facade is
 * null.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.dotCover.Ide.Core.EvaluationTracker.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions;

namespace JetBrains.dotCover.Vs.Presentation.EvaluationTracking
{
  [ShellComponent]
  internal class EvaluationTrackingActionInterceptor : IDotCoverActionInterceptor
  {
    private readonly IEvaluationTrackerFacade myEvaluationTrackerFacade;

    public EvaluationTrackingActionInterceptor([NotNull] IEvaluationTrackerFacade evaluationTrackerFacade)
    {
      myEvaluationTrackerFacade = evaluationTrackerFacade ?? throw new ArgumentNullException(nameof(evaluationTrackerFacade));
    }

    public int Priority => 100;
    
    /// <summary>
    /// The action type is ignored, so every action fires the same signal whatever its type.
    /// </summary>
    public void DoBeforeExecute(Type actionType)
    {
      myEvaluationTrackerFacade.FireEntityUsedSignal();
    }
  }
}
