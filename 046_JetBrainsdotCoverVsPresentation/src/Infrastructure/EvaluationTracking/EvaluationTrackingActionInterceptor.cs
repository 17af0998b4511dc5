/*
 * Intercepts dotCover actions so that each one about to run fires the evaluation tracker's
 * entity-used signal, whatever the action's type.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.dotCover.Ide.Core.EvaluationTracker.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions;

namespace JetBrains.dotCover.Vs.Presentation.Infrastructure.EvaluationTracking
{
  [ShellComponent]
  internal class EvaluationTrackingActionInterceptor : IDotCoverActionInterceptor
  {
    private readonly IEvaluationTrackerFacade myEvaluationTrackerFacade;

    public EvaluationTrackingActionInterceptor([NotNull] IEvaluationTrackerFacade evaluationTrackerFacade)
    {
      // Fails at construction on a null facade, so DoBeforeExecute never has to check for one.
      myEvaluationTrackerFacade = evaluationTrackerFacade ?? throw new ArgumentNullException(nameof(evaluationTrackerFacade));
    }

    /// <summary>
    /// Fixed priority read by whatever runs the interceptors; this class does not use it itself.
    /// </summary>
    public int Priority => 100;

    /// <summary>
    /// The action type is ignored, so every intercepted action counts as one use.
    /// </summary>
    public void DoBeforeExecute(Type actionType)
    {
      myEvaluationTrackerFacade.FireEntityUsedSignal();
    }
  }
}
