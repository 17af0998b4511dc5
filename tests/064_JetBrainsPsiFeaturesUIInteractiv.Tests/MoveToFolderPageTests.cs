/*
 * Builds a move to folder workflow over a Shapes.cs item with two child types, a tree model that
 * mirrors that hierarchy, and a page model preset to the folder Shapes. It creates the page
 * control from a view model over these and drives its controls. Edits to the folder box, the
 * separate files radio button and the visibility check box are expected to reach the page model
 * directly. The test sets the model's text field result to check the folder validator's message.
 * It then unchecks tree nodes to check that inclusion spreads between a file and its types, and
 * that an empty selection yields "Nothing to move". Ending the workflow's own lifetime is expected
 * to dispose the control.
 */
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Refactorings.Move.MoveToFolder;
using JetBrains.MelbeTra.Refactorings.Move.MoveToFolder.Pages;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.UI.TreeView;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Tests
{
  /// <summary>The move to folder's page, which the view registry makes for the engine's model of the page.</summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class MoveToFolderPageTests
  {
    /// <summary>
    /// Registered in the shell container as its hook manager and also handed to the completion
    /// picker components; it declares no members.
    /// </summary>
    private sealed class Hooks : JetBrains.Application.Interop.NativeHook.IWindowsHookManager
    {
    }

    [Test]
    public void FolderOptionsAndTypesChosenGoToThePagesModel()
    {
      using (var shell = new LifetimeDefinition())
      using (var workflowLifetime = new LifetimeDefinition())
      {
        var locks = new ShellLocks();
        // A real UIApplication built from the same locks that the shell container registers.
        var application = new JetBrains.Application.UI.Components.UIApplication.UIApplication(locks, null, null);
        var hooks = new Hooks();
        Shell.Start(new ComponentContainer(shell.Lifetime, "Shell").Register(application).Register(locks).Register(hooks).Register(new ActionManager()));
        var solution = new SolutionElement(FileSystemPath.Parse("/src/App.sln"), null, null, null, null);
        // The completion picker components resolve IUIApplication lazily to the application above.
        SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(shell.Lifetime, "Solution").Register(new PsiServices(new PsiFiles()))
          .Register(new CompletionPickerEditComponents(new LazyComponent<IUIApplication>(() => application), null, hooks, null, null)));
        var shapes = new MoveToFolderHierarchyItem("Shapes.cs");
        var circle = new MoveToFolderHierarchyItem("Circle");
        var square = new MoveToFolderHierarchyItem("Square");
        shapes.Children.Add(circle);
        shapes.Children.Add(square);
        // The workflow gets its own lifetime, apart from the shell's, so that it can be ended
        // alone at the end of the test.
        var workflow = new MoveToFolderWorkflow(solution, workflowLifetime.Lifetime, new[] {shapes});
        // The tree repeats the item hierarchy, with Shapes.cs at the root and Circle and Square
        // under it; nodes are later found from items with GetNodes.
        var tree = new TreeSimpleModel();
        tree.Insert(null, shapes);
        tree.Insert(shapes, circle);
        tree.Insert(shapes, square);
        var model = new MoveToFolderModel(true, false);
        model.FolderName.Value = "Shapes";
        var page = new MoveToFolderPage(workflow, model);

        var control = new MoveToFolderPageControl(new MoveToFolderViewModel(workflow, tree, model, page));
        // All walks the whole control tree, because these controls sit at different depths.
        var controls = All(control).ToList();
        var edit = controls.OfType<CompletionPickerEdit>().Single();
        var treeView = controls.OfType<MoveToFolderTreeView>().Single();
        Assert.That(edit.Text.Value, Is.EqualTo("Shapes"));
        Assert.That(shapes.IncludedProperty.Value && circle.IncludedProperty.Value && square.IncludedProperty.Value, Is.True);

        edit.Text.Value = "Geometry";
        // The radio button and check box are picked by part of their caption, so a changed caption
        // breaks the lookup.
        controls.OfType<RadioButton>().Single(radio => radio.Text.Contains("separate files")).Checked = true;
        controls.OfType<CheckBox>().Single(box => box.Text.Contains("visibility")).Checked = true;
        Assert.That(model.FolderName.Value, Is.EqualTo("Geometry"));
        Assert.That(model.MoveToSeparateFiles.Value && model.FixVisibility.Value, Is.True);

        var folder = control.Validators.Single();
        // Setting the result string alone is expected to make the validator invalid with that text
        // as its message, with no Update call.
        model.TextfieldValidationResult.Value = "Folder doesn't exist";
        Assert.That(folder.IsValid, Is.False);
        Assert.That(folder.Message.Text, Is.EqualTo("Folder doesn't exist"), "the message is the model's");

        var notEmpty = treeView.Validators.Single();
        var circleNode = tree.GetNodes(circle).Single();
        // Unchecking Circle is expected to clear Circle and its file Shapes.cs, while Square stays
        // included, so the tree is still not empty.
        treeView.SetNodeState(circleNode, CheckState.Unchecked);
        Assert.That(circle.IncludedProperty.Value || shapes.IncludedProperty.Value, Is.False, "a file is moved only with all its types");
        Assert.That(notEmpty.IsValid, Is.True);
        // With Square also unchecked nothing is included, so the tree validator fails and the
        // model receives its message.
        treeView.SetNodeState(tree.GetNodes(square).Single(), CheckState.Unchecked);
        Assert.That(notEmpty.IsValid, Is.False);
        Assert.That(model.TreeValidationResult.Value, Is.EqualTo("Nothing to move"));

        // Only the workflow's lifetime ends here; the shell's lifetime is still alive.
        workflowLifetime.Terminate();
        Assert.That(control.IsDisposed, Is.True, "the page ends with the workflow");
      }
    }

    /// <summary>
    /// Depth first, each child comes before its own descendants, and the parent itself is not
    /// included; recursion depth follows nesting depth.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<Control> All(Control parent) =>
      parent.Controls.Cast<Control>().SelectMany(child => new[] {child}.Concat(All(child)));
  }
}
