// Stand-in for the product's reader of issues reports (the product's format is not rebuilt): the XML document that the
// writer makes, or the first entry of a zip archive of one. The issues are those of files of the solution (others are
// passed over), of fixed types by their ids; the scope is the solution.
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.IssuesSerializer
{
  public static class IssuesReportReader
  {
    public static Data LoadFromFile(ISolution solution, VirtualFileSystemPath path)
    {
      XDocument document;
      using (var stream = File.OpenRead(path.FullPath))
      {
        if (string.Equals(path.ExtensionNoDot, "zip", StringComparison.OrdinalIgnoreCase))
          using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
          using (var entry = archive.Entries.First().Open())
            document = XDocument.Load(entry);
        else
          document = XDocument.Load(stream);
      }

      var issues = new List<IssuesReportIssue>();
      foreach (var element in document.Root?.Element("Issues")?.Elements("Issue") ?? Enumerable.Empty<XElement>())
      {
        var projectFile = solution.FindProjectItemsByLocation(FileSystemPath.Parse((string) element.Attribute("File"))).FirstOrDefault();
        if (projectFile == null)
          continue;
        var severity = (Severity) Enum.Parse(typeof(Severity), (string) element.Attribute("Severity"));
        var offset = (int) element.Attribute("Offset");
        var range = offset < 0 ? (TextRange?) null : new TextRange(offset, offset + (int) element.Attribute("Length"));
        issues.Add(new IssuesReportIssue(new StaticIssueType((string) element.Attribute("TypeId"), severity), projectFile.ToSourceFile().Ptr(),
          (string) element.Attribute("Message"), range));
      }
      return new Data(new IProjectModelElement[] {solution}, issues);
    }

    /// <summary>What a report holds: the scope of its issues, and the issues.</summary>
    public sealed class Data
    {
      public Data(IEnumerable<IProjectModelElement> scope, IList<IssuesReportIssue> issues)
      {
        Scope = scope;
        Issues = issues;
      }

      public IEnumerable<IProjectModelElement> Scope { get; }

      public IList<IssuesReportIssue> Issues { get; }
    }

    /// <summary>An issue read from a report.</summary>
    public sealed class IssuesReportIssue : Issue
    {
      public IssuesReportIssue(IIssueType issueType, SourceFilePtr file, string message, TextRange? range) : base(issueType, file, message, range)
      {
      }
    }
  }
}
