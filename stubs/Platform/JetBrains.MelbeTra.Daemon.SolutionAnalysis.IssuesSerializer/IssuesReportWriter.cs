// Stand-in for the product's writer of issues reports (the product's format is not rebuilt): an XML document of the
// scope's names and of each issue: its type's id, severity, file, range and message.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.IssuesSerializer
{
  [SolutionComponent]
  public class IssuesReportWriter
  {
    public void WriteReport(IProgressIndicator progress, Stream output, ICollection<IProjectModelElement> scope, IList<IIssueOccurrence> issues)
    {
      var report = new XElement("Report",
        new XElement("Scope", scope.Select(element => new XElement("Element", (element as IProjectItem)?.Name ?? element.ToString()))),
        new XElement("Issues", issues.Select(occurrence => occurrence.Issue).Where(issue => issue.File.File != null).Select(issue =>
          new XElement("Issue",
            new XAttribute("TypeId", issue.IssueType.ConfigurableSeverityId ?? string.Empty),
            new XAttribute("Severity", issue.GetSeverity()),
            new XAttribute("File", issue.File.File.ToProjectFile()?.Location.FullPath ?? issue.File.File.DisplayName),
            new XAttribute("Offset", issue.Range?.StartOffset ?? -1),
            new XAttribute("Length", issue.Range?.Length ?? 0),
            new XAttribute("Message", issue.Message ?? string.Empty)))));
      report.Save(output);
    }
  }
}
