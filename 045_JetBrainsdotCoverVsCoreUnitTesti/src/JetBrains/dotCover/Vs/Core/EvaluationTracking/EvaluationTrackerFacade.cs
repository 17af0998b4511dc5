/*
 * Shell component that reports each use of the dotCover licensed entity to the evaluation tracker.
 * Through IHideImplementation it is declared to hide FakeEvaluationTrackerFacade.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.License2.Evaluation;
using JetBrains.dotCover.Ide.Core.EvaluationTracker.Model.Interface;
using JetBrains.dotCover.Shared.License;

namespace JetBrains.dotCover.Vs.Core.EvaluationTracking
{
  [ShellComponent]
  internal class EvaluationTrackerFacade : IEvaluationTrackerFacade, IHideImplementation<FakeEvaluationTrackerFacade>
  {
    private readonly EvaluationTracker myEvaluationTracker;
    private readonly DotCoverLicensedEntity myLicensedEntity;

    /// <summary>
    /// Both dependencies are required, and null throws ArgumentNullException at construction.
    /// </summary>
    public EvaluationTrackerFacade([NotNull] EvaluationTracker evaluationTracker, [NotNull] DotCoverLicensedEntity licensedEntity)
    {
      myEvaluationTracker = evaluationTracker ?? throw new ArgumentNullException(nameof(evaluationTracker));
      myLicensedEntity = licensedEntity ?? throw new ArgumentNullException(nameof(licensedEntity));
    }

    public void FireEntityUsedSignal()
    {
      // Every call fires the signal with the same licensed entity given at construction.
      myEvaluationTracker.EntityUsedSignal.Fire(myLicensedEntity);
    }
  }
}
