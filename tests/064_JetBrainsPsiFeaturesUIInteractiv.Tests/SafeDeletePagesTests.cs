/*
 * Builds each safe delete page from its view model, with a minimal application that also acts as
 * the refactoring workflow. It checks captions and enabled states, and that checking a radio
 * button writes the matching value into the page's model. Radio buttons are looked up by control
 * name. The host's lifetime definition is terminated once each page is disposed.
 */
using System.Windows.Forms;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Refactorings.SafeDeleteTheSecond;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls;
using JetBrains.Rider.Model.Refactorings;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Tests
{
  /// <summary>
  /// The safe delete workflow's pages, made from their view models as the view registry makes them: the page binds
  /// its model to a protocol of its own, and what the user chooses becomes the model's choice.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class SafeDeletePagesTests
  {
    /// <summary>
    /// One object acts as both UI application and workflow: Environment returns itself, Solution
    /// and the first pending page are null, and Execute returns true.
    /// </summary>
    private sealed class UIApplication : IUIApplication, IRefactoringWorkflow
    {
      public LifetimeDefinition Definition { get; } = new LifetimeDefinition();

      public IShellLocks ShellLocks { get; } = new ShellLocks();

      public Lifetime WorkflowExecuterLifetime => Definition.Lifetime;

      public IUIApplication Environment => this;

      public JetBrains.ProjectModel.ISolution Solution => null;

      public bool HasUI => true;

      public bool MightModifyManyDocuments => false;

      public IRefactoringPage FirstPendingRefactoringPage => null;

      public bool Execute(JetBrains.Application.Progress.IProgressIndicator progressIndicator) => true;
    }

    /// <summary>
    /// Controls[name] yields null when no child has that name, and the cast passes that null on to
    /// the caller.
    /// </summary>
    private static RadioButton Radio(Control page, string name) => (RadioButton) page.Controls[name];

    [Test]
    public void OverridableMemberPageSetsWhatOfTheHierarchyIsDeleted()
    {
      var host = new UIApplication();
      // With these arguments, the all inheritors option is expected to be disabled.
      var model = new SafeDeleteOverridableMemberModel("Shape.Draw", false);
      using (var page = new SafeDeletePageOverridableMember(new SafeDeletePageOverridableMemberViewModel(model, host.WorkflowExecuterLifetime, host)))
      {
        // The member name is put into the caption, and & marks the mnemonic letter in a WinForms
        // caption.
        Assert.That(Radio(page, "myRemoveAllInheritors").Text, Is.EqualTo("Remove Shape.Draw and all &INHERITORS."));
        Assert.That(Radio(page, "myRemoveAllInheritors").Enabled, Is.False);

        // Checking a radio button is expected to update the model at once, with no commit.
        Radio(page, "myRemoveSingle").Checked = true;
        Assert.That(model.ReplaceType.Value, Is.EqualTo(SafeDeleteOverridableMemberEnum.Single));
        Radio(page, "myRemoveAllRadio").Checked = true;
        Assert.That(model.ReplaceType.Value, Is.EqualTo(SafeDeleteOverridableMemberEnum.All));
      }
      host.Definition.Terminate();
    }

    [Test]
    public void TypeUsagesPageOffersOnlyTheTypesThereAre()
    {
      var host = new UIApplication();
      // With these names, the base type option is expected to be disabled and the inheritor
      // caption is expected to name Circle.
      var model = new SafeDeleteReplaceTypeUsagesModel("", "Circle");
      using (var page = new SafeDeletePageReplaceTypeUsages(new SafeDeletePageReplaceTypeUsagesViewModel(model, host)))
      {
        Assert.That(Radio(page, "myRadionBaseType").Enabled, Is.False);
        Assert.That(Radio(page, "myRadioInheritor").Text, Is.EqualTo("Replace with derived type Circle"));

        Radio(page, "myRadioInheritor").Checked = true;
        Assert.That(model.ReplaceType.Value, Is.EqualTo(SafeDeleteReplaceTypeUsagesEnum.Inheritor));
        // The conflict option maps to None in the model.
        Radio(page, "myRadioConflict").Checked = true;
        Assert.That(model.ReplaceType.Value, Is.EqualTo(SafeDeleteReplaceTypeUsagesEnum.None));
      }
      host.Definition.Terminate();
    }
  }
}
