// Stand-in for the coverage tool's settings of a document's coverage summary on the editor's marker bar.
using System.Reflection;
using JetBrains.Application.Settings;

namespace JetBrains.dotCover.Ide.Core.DocumentSummary.Model.Interface
{
  [SettingsKey(typeof(Missing), "Document coverage summary settings")]
  public class DocumentSummarySettings
  {
    [SettingsEntry(true, "Whether the marker bar shows the document's coverage")]
    public bool ShowDocumentCoverageIndicator;
  }
}
