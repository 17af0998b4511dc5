// Stand-in for the platform's loader of a solution's projects from disk: the projects of the solution file (those that
// the filter takes, when there is one) are read by their hosts; a project that can't be read is told to the loader's
// consumer of diagnostics and left out.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Features.Diagnostics;
using JetBrains.ProjectModel.ProjectsHost.Diagnostic;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;

namespace JetBrains.ProjectModel.ProjectsHost
{
  public static class SolutionLoader
  {
    /// <summary>The configuration and the path of the build log are for reading only: the host reads the project files
    /// as they are.</summary>
    public static IList<ProjectHostChange> CreateProjectDescriptors(SolutionLoaderArgs args, ISolutionConfigurationAndPlatform configuration,
      FileSystemPath logFilePath, Func<IProjectMark, bool> filter)
    {
      var changes = new List<ProjectHostChange>();
      var diagnostics = new List<IDiagnostic>();
      foreach (var mark in args.ProjectMarks)
      {
        if (mark.IsSolutionFolder || filter != null && !filter(mark))
          continue;
        try
        {
          changes.Add(args.ProjectFileHost.Read(mark, args));
        }
        catch (Exception exception) when (exception is System.IO.IOException || exception is System.Xml.XmlException || exception is UnauthorizedAccessException)
        {
          diagnostics.Add(new ProjectLoadDiagnostic(mark, "Project load failed", exception.Message, DiagnosticAttentionKind.Error));
        }
      }
      if (args.SolutionError != null)
        diagnostics.Add(new ProjectLoadDiagnostic(null, "Solution load failed", args.SolutionError, DiagnosticAttentionKind.Error));
      if (diagnostics.Count > 0)
        args.LoadDiagnosticConsumer?.Collect(args.Lifetime, diagnostics);
      return changes;
    }
  }
}
