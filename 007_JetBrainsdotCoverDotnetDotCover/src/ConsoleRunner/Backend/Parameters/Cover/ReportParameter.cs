using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover
{
  /// <summary>
  /// The kind of report to build, given as ReportType in any case; without one a snapshot is
  /// written.
  /// </summary>
  public class ReportParameter
  {
    private static readonly Dictionary<string, string> ourExtensions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
      {"Xml", "xml"},
      {"DetailedXml", "xml"},
      {"NDependXml", "xml"},
      {"Html", "html"},
      {"Json", "json"}
    };

    public ReportParameter(CommandExecutionContext context, IParametersBag bag, bool isRequired)
    {
      if (!bag.TryGetValue("ReportType", out var reportType) || string.IsNullOrEmpty(reportType))
      {
        if (isRequired)
          throw new ArgumentException("ReportType is required");
        return;
      }

      var known = ourExtensions.Keys.FirstOrDefault(name => string.Equals(name, reportType, StringComparison.OrdinalIgnoreCase));
      ReportType = known ?? throw new ArgumentException($"Unknown ReportType '{reportType}', expected one of: {string.Join(", ", ourExtensions.Keys)}");
      DefaultExtension = ourExtensions[known];
    }

    /// <summary>
    /// Null when no report is wanted.
    /// </summary>
    public string ReportType { get; }

    public bool WantToBuildReport => ReportType != null;

    /// <summary>
    /// The report's file extension, without the dot; null when no report is wanted.
    /// </summary>
    public string DefaultExtension { get; }
  }
}
