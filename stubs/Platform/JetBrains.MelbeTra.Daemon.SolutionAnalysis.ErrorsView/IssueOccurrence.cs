// Stand-in for the product's occurrence of an issue of the solution-wide analysis in its project file: navigation opens
// the file in an editor at the issue's offset. Two occurrences of one issue are equal.
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.IDE;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView
{
  public class IssueOccurrence : IIssueOccurrence
  {
    protected IssueOccurrence(IIssue issue, ProjectModelElementEnvoy projectFile)
    {
      Issue = issue;
      ProjectFile = projectFile;
    }

    public static IssueOccurrence Create(IIssue issue, ProjectModelElementEnvoy projectFile) => new IssueOccurrence(issue, projectFile);

    public IIssue Issue { get; }

    /// <summary>The project file of the issue, when it has one.</summary>
    public ProjectModelElementEnvoy ProjectFile { get; }

    public OccurrenceType OccurrenceType => OccurrenceType.Occurrence;

    public bool IsValid => Issue.IsValid;

    public OccurrencePresentationOptions PresentationOptions { get; set; }

    public ISolution GetSolution() => (ProjectFile?.GetValidProjectElement() as IProjectItem ?? Issue.File.File?.ToProjectFile())?.GetSolution();

    public string DumpToString() => Issue.Message;

    public bool Navigate(PopupWindowContextSource windowContext, bool transferFocus)
    {
      var projectFile = ProjectFile?.GetValidProjectElement() as IProjectFile ?? Issue.File.File?.ToProjectFile();
      var solution = projectFile?.GetSolution();
      if (solution == null || !Issue.IsValid)
        return false;
      var options = Issue.NavigationOffset >= 0 ? OpenFileOptions.DefaultActivate.WithCaretPosition(Issue.NavigationOffset) : OpenFileOptions.DefaultActivate;
      solution.GetComponent<IEditorManager>().OpenProjectFile(projectFile, options, solution.GetComponent<IThreading>(), null);
      return true;
    }

    public override bool Equals(object obj) => obj is IssueOccurrence other && Equals(Issue, other.Issue);

    public override int GetHashCode() => Issue.GetHashCode();

    public override string ToString() => Issue.Message;
  }
}
