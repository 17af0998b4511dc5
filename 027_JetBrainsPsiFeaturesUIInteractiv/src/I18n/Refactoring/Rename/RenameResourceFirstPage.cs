/*
 * A rename-wizard page that edits a resource's new name in a completion-capable edit box. The box
 * is seeded from the workflow arguments and from the naming policy of the resource's presentation
 * language. Initialize and RefreshContents only report whether the arguments are valid. Commit
 * writes the edited name back into the shared arguments object.
 */
using System.Linq;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.I18n.Services.Refactoring.Rename;
using JetBrains.MelbeTra.I18n.Services.Refactoring.UI;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.Naming.Impl;
using JetBrains.MelbeTra.Psi.VB;

namespace JetBrains.PsiFeatures.UIInteractive.Features.I18n.Refactoring.Rename
{
  public partial class RenameResourceFirstPage : RefactoringPageBase
  {
    private readonly RenameResourceDrivenWorkflow.Arguments myArguments;
    /// <summary>
    /// Created in the constructor rather than in designer code; InitializeComponent only positions
    /// it and adds it to Controls.
    /// </summary>
    private readonly NameCompletionEdit myTxtName;

    public RenameResourceFirstPage(RenameResourceDrivenWorkflow.Arguments arguments, ISolution solution)
    {
      var resourceTarget = arguments.ResourceElement.FindDeclaredElement();

      // Completion is given the declared element's first source file, or null when it has none.
      myTxtName = new NameCompletionEdit(solution, resourceTarget.GetSourceFiles().FirstOrDefault(),
                                         solution.GetComponent<CompletionPickerEditComponents>());
      myTxtName.SetProperties(arguments.ResourceElementNewName, arguments.Roots, arguments.NamingPolicy,
                              resourceTarget.PresentationLanguage);
      myArguments = arguments;
      // Must come after myTxtName is assigned, because the designer code sets properties on it and
      // adds it to Controls.
      InitializeComponent();
    }

    public override bool Initialize(IProgressIndicator progressIndicator)
    {
      return myArguments.IsValid();
    }

    public override bool RefreshContents(IProgressIndicator progressIndicator)
    {
      return myArguments.IsValid();
    }

    public override IRefactoringPage Commit(IProgressIndicator progressIndicator)
    {
      myArguments.ResourceElementNewName = myTxtName.Text.Value;
      // Returns no next page; the edited name reaches the workflow only through myArguments.
      return null;
    }
  }
}
