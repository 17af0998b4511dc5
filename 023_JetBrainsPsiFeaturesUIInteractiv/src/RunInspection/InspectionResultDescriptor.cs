/*
 * Holds the results of an inspection run over a solution scope and keeps their text ranges in step
 * with edits. The constructor registers the descriptor with the solution's updatable-text-ranges
 * service. When that service reports changed ranges for a file, each issue recorded for that file
 * in the file-to-issues map is rewritten under the write lock. Stop and Refresh only forward to
 * delegates assigned from outside. SetCalculationLifetime drives IsUpdatingContent from a
 * calculation's lifetime.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Daemon.Impl.ProjectModelWrapper;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection;
using JetBrains.MelbeTra.Feature.Services.InspectThis;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.RunInspection
{
  public class InspectionResultDescriptor : InspectionResultDescriptorBase, IUpdatableTextRangesSource,
    IRunInspectionResultDescriptor, IInspectionResultDescriptor, IAsyncUpdatingContent
  {
    /// <summary>
    /// Maps each source file to pointers into issue arrays; callers fill it through IssuesToUpdate,
    /// which exposes this same instance rather than a copy.
    /// </summary>
    [NotNull] private readonly OneToListMap<SourceFilePtr, IssuePointer> myIssuesToUpdate =
        new();
    /// <summary>
    /// Both delegates are write-only through their setters; while null, Refresh and Stop do
    /// nothing.
    /// </summary>
    [CanBeNull] private Action myRefreshAction;
    [CanBeNull] private Action myStopAction;

    public InspectionResultDescriptor([NotNull] ISolution solution, [NotNull] ICollection<IProjectModelElement> scope,
        IssueTypeGroup issuesToShow)
      : base(solution, scope, issuesToShow)
    {
      // The registration is tied to myLifetime, so it lasts only as long as that lifetime.
      UpdatableTextRangesSources.GetInstance(mySolution).RegisterUpdatableTextRangesSource(myLifetime, this);
      IsUpdatingContent = new Property<bool>(LifetimeDefinition.Lifetime, "IsUpdatingContent");
    }

    public IProperty<bool> IsUpdatingContent { get; }

    public Action RefreshAction
    {
      set => myRefreshAction = value;
    }

    public Action StopAction
    {
      set => myStopAction = value;
    }

    [NotNull] public OneToListMap<SourceFilePtr, IssuePointer> IssuesToUpdate => myIssuesToUpdate;

    /// <summary>
    /// Each pointer is dereferenced as Array[Index] and its range is replaced in place with the
    /// result of updateFunc, so every recorded index must still address an element of its array.
    /// </summary>
    public void UpdatableRangesInFile(SourceFilePtr file, Func<TextRange, TextRange> updateFunc)
    {
      RwLock.WriteLock.Acquire();
      try
      {
        foreach (var issuePointer in myIssuesToUpdate[file])
          issuePointer.Array[issuePointer.Index].UpdateRange(updateFunc);
      }
      finally
      {
        // Released in finally so the write lock is freed even if an UpdateRange call throws
        // partway through the file's issues.
        RwLock.WriteLock.Release();
      }
    }

    public override void Stop() => myStopAction?.Invoke();

    public override void Refresh() => myRefreshAction?.Invoke();

    public void SetCalculationLifetime(Lifetime calculationLifetime)
    {
      // An already terminated lifetime leaves the flag false and registers no callback; a live one
      // sets it true until termination runs the action below.
      IsUpdatingContent.Value = !calculationLifetime.IsTerminated;
      if (IsUpdatingContent.Value)
      {
        calculationLifetime.AddAction(() =>
        {
          IsUpdatingContent.Value = false;
        });
      }
    }

    public TreeModelBrowserDescriptorBase Descriptor => this;
    LifetimeDefinition IInspectionResultDescriptor.LifetimeDefinition => LifetimeDefinition;
    IProperty<string> IInspectionResultDescriptor.Title => Title;
  }
}
