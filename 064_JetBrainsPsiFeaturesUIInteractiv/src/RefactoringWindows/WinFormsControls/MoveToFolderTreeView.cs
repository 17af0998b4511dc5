/*
 * Shows the move-to-folder tree as a checked tree view and exposes one critical validator for it.
 * The constructor hooks the tree's Navigate event to the controller and installs a presenter built
 * from the workflow. The validator is created lazily on the first read of Validators and cached in
 * myNotEmptyValidator, so UpdateValidation does nothing until Validators has been read. When the
 * validator runs its predicate, the page first recomputes the model's tree validation result, and
 * that text becomes the validator's message.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.Validation;
using JetBrains.MelbeTra.Feature.Services.Refactorings.SpecificRefactorings.MoveToFolder;
using JetBrains.MelbeTra.Refactorings.Move.MoveToFolder;
using JetBrains.MelbeTra.Refactorings.Move.MoveToFolder.Pages;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.TreeView;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  public class MoveToFolderTreeView : TreeModelViewChecked, IValidatorProvider
  {
    private readonly MoveToFolderWorkflow myWorkflow;
    private readonly MoveToFolderPage myPage;
    private readonly MoveToFolderModel myMoveToFolderModel;
    /// <summary>
    /// Null until Validators is first read; every later read returns this same instance.
    /// </summary>
    private TreeValidator myNotEmptyValidator;

    public MoveToFolderTreeView([NotNull] TreeModel model, MoveToFolderTreeController controller, MoveToFolderWorkflow workflow, MoveToFolderPage page, MoveToFolderModel moveToFolderModel) :
      base(model, controller, Shell.Instance.GetComponent<IUIApplication>(), Shell.Instance.TryGetComponent<JetBrains.Application.UI.Tooltips.ITooltipManager>(),
        Shell.Instance.GetComponent<JetBrains.Application.Interop.NativeHook.IWindowsHookManager>(), Shell.Instance.GetComponent<JetBrains.Application.UI.Actions.ActionManager.IActionManager>())
    {
      myWorkflow = workflow;
      myPage = page;
      myMoveToFolderModel = moveToFolderModel;
      this.Navigate += controller.Navigate;
      Presenter = new MoveToFolderPresenter(workflow);
    }

    private bool UpdateTreeValidation()
    {
      // Once the workflow's executer lifetime has ended, the predicate reports failure without
      // touching the page or the model.
      if (myWorkflow.WorkflowExecuterLifetime.IsTerminated)
        return false;

      // The page must refresh the model first, because the next two lines read
      // TreeValidationResult and would otherwise see the previous result.
      myPage.UpdateTreeValidation();
      myNotEmptyValidator?.SetMessage(myMoveToFolderModel.TreeValidationResult.Value);
      return myMoveToFolderModel.TreeValidationResult.Value == "";
    }

    public IEnumerable<IValidator> Validators
    {
      get
      {
        // The fixed message given here is replaced by the model's text each time the predicate
        // runs, through SetMessage.
        return new IValidator[]
        {
          myNotEmptyValidator ??
          (myNotEmptyValidator = new TreeValidator(this, ValidatorSeverity.Critical, "Selection shouldn't be empty", UpdateTreeValidation,
            Shell.Instance.GetComponent<JetBrains.Application.Interop.NativeHook.IWindowsHookManager>(), Shell.Instance.GetComponent<IUIApplication>()))
        };
      }
    }

    public void UpdateValidation()
    {
      if (myNotEmptyValidator != null)
        myNotEmptyValidator.Update();
    }

    private class TreeValidator : JetBrains.UI.Validation.ExplicitlyManagedValidator
    {
      public TreeValidator(System.Windows.Forms.Control control, ValidatorSeverity error, string message, Func<bool> predicate, JetBrains.Application.Interop.NativeHook.IWindowsHookManager windowsHookManager, IUIApplication environment)
        : base(control, error, message, predicate,
          Shell.Instance.GetComponent<JetBrains.Application.Threading.IShellLocks>(), windowsHookManager, environment)
      {
      }

      /// <summary>
      /// Overwrites the shown message with rich text built from the given string, so the warning
      /// follows the model's current result.
      /// </summary>
      public void SetMessage(string message)
      {
        Message = new JetBrains.UI.RichText.RichText(message);
      }
    }
  }
}
