// Stand-in for the refactorings engine's WinForms page of a wizard (an engine's UI, not rebuilt): a user control with its
// title and description; a page that asks nothing is ready and commits to no next page.
using System.Windows.Forms;
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Feature.Services.Refactorings;

namespace JetBrains.MelbeTra.I18n.Services.Refactoring.UI
{
  public class RefactoringPageBase : UserControl, IRefactoringPage
  {
    public string Title { get; set; }
    public string Description { get; set; }

    public virtual bool Initialize(IProgressIndicator progressIndicator) => true;

    public virtual bool RefreshContents(IProgressIndicator progressIndicator) => true;

    public virtual IRefactoringPage Commit(IProgressIndicator progressIndicator) => null;
  }
}
