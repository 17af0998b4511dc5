// Stand-in for the product's range of a project file's text that can be navigated to: it opens the file in the editor
// manager with the range selected.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.MelbeTra.Feature.Services.Navigation
{
  public class ProjectFileTextRange
  {
    public ProjectFileTextRange(IProjectFile projectFile, TextRange textRange, TargetFrameworkId targetFrameworkId)
    {
      ProjectFile = projectFile;
      TextRange = textRange;
      TargetFrameworkId = targetFrameworkId;
    }

    public IProjectFile ProjectFile { get; }

    public TextRange TextRange { get; }

    public TargetFrameworkId TargetFrameworkId { get; }

    /// <summary>False when the file can't be opened.</summary>
    public bool Navigate(PopupWindowContextSource windowContext, bool transferFocus) =>
      NavigationRequests.Navigate(ProjectFile, TextRange, transferFocus);
  }
}
