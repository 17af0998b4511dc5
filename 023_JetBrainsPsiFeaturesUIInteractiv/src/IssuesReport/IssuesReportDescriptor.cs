/*
 * Loads a saved issues report from a file and shows it in the inspection results window.
 * IssuesReportPresenter reads the file's scope and issues, builds an IssuesReportDescriptor titled
 * with the file name, fills its Issues collection under the descriptor's write lock, and then
 * hands it to the window registrar. The descriptor also registers itself as a source of updatable
 * text ranges for its lifetime. When a file's text changes, the ranges of the loaded issues in
 * that file are shifted through the supplied update function.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.I18n;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.RunInspection;
using JetBrains.MelbeTra.Daemon.Impl.ProjectModelWrapper;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using static JetBrains.MelbeTra.Daemon.SolutionAnalysis.IssuesSerializer.IssuesReportReader;
using JetBrains.MelbeTra.Feature.Services.InspectThis;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using T=JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources.Strings;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.IssuesReport
{
  /// <summary>
  /// Holds the issues read from a report file and, as an IUpdatableTextRangesSource, keeps their
  /// ranges in step with edits to the files they point at.
  /// </summary>
  public class IssuesReportDescriptor : InspectionResultDescriptorBase, IUpdatableTextRangesSource, IInspectionResultDescriptor
  {
    public IssuesReportDescriptor(ISolution solution, ICollection<IProjectModelElement> scope, [NotNull] string sourceMoniker)
      : base(solution, scope, null)
    {
      // The base constructor runs before this check, so a null moniker throws
      // ArgumentNullException after the base is built but before the title is set or the range
      // source is registered.
      if (sourceMoniker == null)
        throw new ArgumentNullException(nameof(sourceMoniker));
      Title.Value = T.CodeIssuesFrom__Text.Format(sourceMoniker.NON_LOCALIZABLE());
      // The registration is bound to myLifetime, so it lasts exactly as long as the descriptor's
      // lifetime; until then UpdatableRangesInFile may be called for any edited file.
      UpdatableTextRangesSources.GetInstance(mySolution).RegisterUpdatableTextRangesSource(myLifetime, this);
    }
    
    public override void Stop() { }

    public override void Refresh() { }

    LifetimeDefinition IInspectionResultDescriptor.LifetimeDefinition => LifetimeDefinition;
    IProperty<string> IInspectionResultDescriptor.Title => Title;

    public void UpdatableRangesInFile(SourceFilePtr file, Func<TextRange, TextRange> updateFunc)
    {
      // Issues holds plain objects, so each entry is type-tested: only IIssueOccurrence entries
      // whose issue is an IssuesReportIssue in the given file are updated, and every other entry
      // is skipped.
      foreach (object item in Issues)
      {
        if (item is IIssueOccurrence iso 
          && iso.Issue is IssuesReportIssue issue 
          && issue.File.Equals(file))
          issue.UpdateRange(updateFunc);
      }
    }

    public Action StopAction { set { } }

    public Action RefreshAction { set { } }
    
    public void SetCalculationLifetime(Lifetime calculationLifetime)
    {
    }
  }

  [SolutionComponent(Instantiation.ContainerAsyncPrimaryThread)]
  public class IssuesReportPresenter
  {
    private readonly ISolution mySolution;
    private readonly IInspectionWindowRegistrar myInspectionWindowRegistrar;

    public IssuesReportPresenter(ISolution solution, IInspectionWindowRegistrar inspectionWindowRegistrar)
    {
      mySolution = solution;
      myInspectionWindowRegistrar = inspectionWindowRegistrar;
    }

    
    public void ShowIssueReport(VirtualFileSystemPath fsp)
    {
      Data dataFromFile = LoadFromFile(mySolution, fsp);
      var report = new IssuesReportDescriptor(mySolution, dataFromFile.Scope.AsList(), fsp.Name);

      // All issues are added inside one write-lock scope, so code taking RwLock's read lock never
      // sees the collection while it is half filled.
      using (report.RwLock.WriteLock.Using())
      {
        
        foreach (var issue in dataFromFile.Issues)
        {
          // Each issue is wrapped with an envoy built from its project file and the target
          // framework of its PSI module, which lets the occurrence refer back to that file.
          var occurrence   = IssueOccurrence.Create(issue, new ProjectModelElementEnvoy(issue.File.File.ToProjectFile(),issue.File.File.PsiModule.TargetFrameworkId));
          report.Issues.Add(occurrence);
        }
      }

      myInspectionWindowRegistrar.ShowContent(report);
    }
  }
}
