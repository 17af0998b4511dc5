/*
 * Declares a results callback delegate plus two small interfaces, one that builds an export
 * routine for issues and one that activates a view, as contracts implemented and used elsewhere.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.RunInspection {
  /// <summary>
  /// CanBeNull marks the returned list as possibly null; the out parameter must still be assigned
  /// by every handler, as C# requires.
  /// </summary>
  [CanBeNull]
  internal delegate List<IOccurrence> CollectResultsHandler(out ICollection<IssuePointer> issuesToUpdate);

  public interface IErrorsViewExportProvider {
    /// <summary>
    /// Returns a routine rather than exporting at once; the caller later runs it with a progress
    /// indicator and a target stream.
    /// </summary>
    System.Action<JetBrains.Application.Progress.IProgressIndicator, System.IO.Stream> GetExporter(JetBrains.ProjectModel.ISolution solution, JetBrains.Application.UI.TreeBrowser.ExportTreeViewFormat exportFormat, IEnumerable<JetBrains.ProjectModel.IProjectModelElement> scope, ICollection<JetBrains.MelbeTra.Daemon.SolutionAnalysis.IIssue> issues, string title);
  }
}

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView {
  /// <summary>
  /// Declares a single parameterless Activate operation with no result.
  /// </summary>
  public interface ISweaViewActivator {
    void Activate();
  }
}
