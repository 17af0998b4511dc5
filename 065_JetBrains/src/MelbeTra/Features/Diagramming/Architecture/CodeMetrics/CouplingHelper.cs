/*
 * Scans projects in the background as an async-commit client and reports through four signals.
 * CalculateCoupling fills a work queue and requests a commit; the commit service then calls
 * BeforeCommit, and Run starts an interruptable read activity that works through the queue. For
 * each valid user-view project it announces the project, counts usages with a
 * ReferencesWeightConsumer and posts the result, and it posts Done once the queue is empty. A
 * project is dequeued only after it completes, so an interruption that is not a cancellation
 * requests a new commit and the next run resumes at the unfinished project; Stop or lifetime end
 * fires Interrupted instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.ReferencedCode;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.Util;
using JetBrains.Util.Threading;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.CodeMetrics
{
  public class CouplingHelper : IAsyncCommitClient
  {
    private readonly ISolution mySolution;
    private readonly Lifetime myLifetime;
    private readonly ReferencedCodeSearcher myReferencedCodeSearcher;
    private readonly IShellLocks myShellLocks;
    /// <summary>
    /// Set by Stop and cleared by CalculateCoupling; FuncIsCancelled combines it with lifetime
    /// termination.
    /// </summary>
    private bool myIsTurnedOff;
    public ISignal<ProjectReferencesCoupling> ProjectCalculationFinished;
    public ISignal<IProject> ProjectIsBeingAnalyzed;
    public ISignal<bool> Done;
    public ISignal<bool> Interrupted;
    /// <summary>
    /// Replaced on each CalculateCoupling call and drained by Run, so it carries progress across
    /// restarts of the activity.
    /// </summary>
    private Queue<IProject> myWorkQueue;
    private readonly AsyncCommitService myAsyncCommitService;

    public CouplingHelper([NotNull] ISolution solution, Lifetime lifetime, IShellLocks locks)
    {
      this.mySolution = solution;
      this.myLifetime = lifetime;
      this.myAsyncCommitService = AsyncCommitService.GetInstance(solution);
      this.ProjectCalculationFinished = new Signal<ProjectReferencesCoupling>(lifetime, "ProjectCalculationFinished");
      this.ProjectIsBeingAnalyzed = new Signal<IProject>(lifetime, "ProjectIsBeingAnalyzed");
      this.Interrupted = new Signal<bool>(lifetime, "Interrupted");
      this.Done = new Signal<bool>(lifetime, "ProcessIsDone");
      this.myReferencedCodeSearcher = ReferencedCodeSearcher.GetInstance(solution);
      this.myShellLocks = locks;
    }

    public void CalculateCoupling(IEnumerable<IProject> projects)
    {
      this.myIsTurnedOff = false;
      // A new call replaces the queue, so projects still pending from an earlier call are dropped.
      this.myWorkQueue = new Queue<IProject>(projects);
      this.myAsyncCommitService.RequestCommit(this, new int?());
    }

    private void Run()
    {
      // FuncIsCancelled lets the activity tell a deliberate cancellation apart from any other
      // interruption.
      InterruptableReadActivityThe activity = new InterruptableReadActivityThe(this.myLifetime, this.myShellLocks, this.FuncIsCancelled);
      activity.Name = "CouplingHelper+AsyncOperation";
      activity.FuncRun = () =>
      {
        using (CompilationContextCookie.GetOrCreate(UniversalModuleReferenceContext.Instance))
        {
          while (!this.myWorkQueue.IsEmpty())
          {
            // Peek, not Dequeue, so the project is still queued if the search is interrupted.
            IProject project = this.myWorkQueue.Peek();
            // Invalid projects and projects that are not from the user view are dropped without
            // firing any signal.
            if (!project.IsValid() || !project.IsProjectFromUserView())
            {
              this.myWorkQueue.Dequeue();
            }
            else
            {
              // This checks for an interruption before the costly search on each project begins.
              InterruptableActivityCookie.CheckAndThrow(null);
              ReferencesWeightConsumer weightConsumer = new ReferencesWeightConsumer(project);
              List<IPsiSourceFile> sourceFiles = this.myReferencedCodeSearcher.ConvertToSourceFiles(new IProject[]{project}).ToList<IPsiSourceFile>();
              // A project with no source files is not searched, so it is dequeued and reported with
              // all weights at zero.
              if (!sourceFiles.IsEmpty<IPsiSourceFile>())
              {
                // Signals are posted through the shell dispatcher with BeginInvoke, so their
                // handlers run there and not on the scan thread.
                this.myShellLocks.Dispatcher.BeginInvoke("CouplingHelper.FireCouplingCalculated", () => this.ProjectIsBeingAnalyzed.Fire(project));
                this.myReferencedCodeSearcher.ConsumeReferencedCodeUsages<IOccurrence>(sourceFiles, weightConsumer, NullProgressIndicator.Instance, false, false, true);
              }
              // After Stop or lifetime termination, or when the search throws, the project stays
              // queued and no partial counts are published.
              if (!this.FuncIsCancelled())
              {
                this.myWorkQueue.Dequeue();
                ProjectReferencesCoupling calcCoupling = weightConsumer.CalculatedCoupling;
                this.myShellLocks.Dispatcher.BeginInvoke("CouplingHelper.CalcFinished", () => this.ProjectCalculationFinished.Fire(calcCoupling));
              }
            }
          }
          // Posted also when the queue was empty from the start, so listeners always get Done once
          // the loop ends normally.
          this.myShellLocks.Dispatcher.BeginInvoke("CouplingHelper.CalculationDone", () => this.Done.Fire(true));
        }
      };
      // A run that was interrupted but not cancelled requests another commit and resumes from the
      // queue; a cancelled run drops its request and fires Interrupted directly, without the
      // dispatcher.
      activity.FuncCancelled = () =>
      {
        if (!this.FuncIsCancelled())
        {
          this.myAsyncCommitService.RequestCommit(this, new int?());
        }
        else
        {
          this.myAsyncCommitService.DropRequest(this);
          this.Interrupted.Fire(true);
        }
      };
      activity.DoStart();
    }

    private bool FuncIsCancelled()
    {
      return this.myLifetime.IsTerminated || this.myIsTurnedOff;
    }

    /// <summary>
    /// The running activity sees the flag through FuncIsCancelled, which routes the stop to
    /// Interrupted rather than a restart.
    /// </summary>
    public void Stop()
    {
      this.myIsTurnedOff = true;
      InterruptableActivityCookie.CheckAndThrow(null);
    }

    /// <summary>
    /// The commit service calls this and runs the returned delegate, which is how Run starts after
    /// CalculateCoupling requests a commit.
    /// </summary>
    public System.Action BeforeCommit()
    {
      return this.Run;
    }

    /// <summary>
    /// When the commit service interrupts, the helper asks for another commit so the queued work
    /// continues later.
    /// </summary>
    public void OnInterrupt()
    {
      this.myAsyncCommitService.RequestCommit(this, new int?());
    }
  }
}
