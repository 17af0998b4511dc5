/*
 * Accumulates load diagnostics as text. Each Collect call sorts its diagnostics into project-load
 * ones, keyed by project mark, and all others, which go to the solution-level builder. Both public
 * builders grow across calls and are never cleared in this class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Collections;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Features.Diagnostics;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.ProjectsHost.Diagnostic;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder
{
  public class MyLoadDiagnosticConsumer : IDiagnosticCollector
  {
    public readonly StringBuilder SolutionErrors = new StringBuilder();
    public readonly IDictionary<IProjectMark, StringBuilder> ProjectErrors = new Dictionary<IProjectMark, StringBuilder>();

    public void Collect(Lifetime lifetime, IReadOnlyCollection<IDiagnostic> diagnostics)
    {
      // Diagnostics with unknown project mark goes to solution level
      var solutionErrors = new List<IDiagnostic>();
      var projectErrors = new OneToListMap<IProjectMark, ProjectLoadDiagnostic>();
      
      foreach (var diagnostic in diagnostics)
      {
        if(diagnostic is ProjectLoadDiagnostic projectLoadDiagnostic)
          projectErrors.Add(projectLoadDiagnostic.ProjectMark, projectLoadDiagnostic);
        else
          solutionErrors.Add(diagnostic);
      }
      
      // Runs even when there are no solution diagnostics, and then appends nothing. Unlike the
      // per-project text, output from successive calls is not separated by a blank line.
      DiagnosticsToStringBuilder(SolutionErrors, solutionErrors);

      foreach (var (projectMark, loadDiagnostics) in projectErrors)
      {
        if (!ProjectErrors.TryGetValue(projectMark, out var sb))
        {
          sb = new StringBuilder();
          ProjectErrors.Add(projectMark, sb);
        }
        else
          sb.AppendLine();
        
        DiagnosticsToStringBuilder(sb, loadDiagnostics);
      }
    }

    private static void DiagnosticsToStringBuilder([NotNull] StringBuilder sb, IEnumerable<IDiagnostic> diagnostics)
    {
      // Diagnostics that share a title are listed under one "Title:" line. For two diagnostics
      // titled X with texts A and B, the output is "X:", "\tA" and "\tB", each on its own line.
      foreach (var group in diagnostics.GroupBy(x => x.Title))
      {
        sb.AppendLine(group.Key + ":");

        foreach (var info in group)
        {
          // Each text within a group goes on its own tab-prefixed line after
          // the title.
          sb.AppendFormat("\t{0}", info.PresentableText).AppendLine();
        }
      }
    }
  }

}
