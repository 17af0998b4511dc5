/*
 * Creates a temporary folder holding css/site.css and an empty css/print.css, plus a project whose
 * css folder lists both. A move style workflow holds one rule pointer into site.css, and the test
 * drives the move style window and commits. ToStyleSheet is registered in the solution container
 * as the move action: CanMoveTo accepts only .css targets other than the rules' own files, and
 * OfferTargetFile gives the path the edit box starts with. The test changes the edit text, updates
 * every validator by hand and reads the results. It then commits the offered file and checks that
 * the workflow gets that project file, this action and no import directive. A finally block
 * deletes the folder whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Css.Tree;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Refactorings.Css.Refactorings.MoveStyle;
using JetBrains.MelbeTra.Refactorings.Css.Refactorings.MoveStyle.RefactoringActions;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Tests
{
  /// <summary>The CSS move style's page, which the view registry makes for the engine's model of the move.</summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class MoveStyleWindowTests
  {
    /// <summary>
    /// Minimal UI application exposing only a ShellLocks instance, registered in both containers.
    /// </summary>
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
    }

    private sealed class Hooks : JetBrains.Application.Interop.NativeHook.IWindowsHookManager
    {
    }

    /// <summary>
    /// Registered as the shell's tooltip manager; it declares no members.
    /// </summary>
    private sealed class Tooltips : ITooltipManager
    {
    }

    /// <summary>
    /// Popup context whose Source is null; the same instance is registered in both the shell and
    /// the solution container.
    /// </summary>
    private sealed class PopupContext : IMainWindowPopupWindowContext
    {
      public PopupWindowContextSource Source => null;
    }

    /// <summary>
    /// Pointer that carries only a source file; GetTreeNode yields null, and CanMoveTo reads just
    /// SourceFile.ProjectFile.
    /// </summary>
    private sealed class RulePointer : ITreeNodePointer<ICssRule>
    {
      public RulePointer(IPsiSourceFile sourceFile) => SourceFile = sourceFile;
      public ICssRule GetTreeNode() => null;
      public IPsiSourceFile SourceFile { get; }
    }

    /// <summary>The engine's way to move rules into another style sheet.</summary>
    private sealed class ToStyleSheet : IMoveStyleRefactoringAction
    {
      /// <summary>
      /// Reports import directives as supported, yet the committed workflow is still expected not
      /// to insert one.
      /// </summary>
      public bool SupportImportDerictive => true;
      public bool CanMove(ICollection<ITreeNodePointer<ICssRule>> declarations) => true;
      /// <summary>
      /// With the rule from site.css, css/print.css passes, css/site.css fails the same-file check,
      /// and a name not ending in .css fails the first check.
      /// </summary>
      public bool CanMoveTo(ICollection<ITreeNodePointer<ICssRule>> declarations, IProjectFile targetFile) =>
        targetFile.Name.EndsWith(".css") && declarations.All(rule => rule.SourceFile.ProjectFile != targetFile);
      /// <summary>
      /// The path the edit box is expected to show first, relative to the project folder.
      /// </summary>
      public string OfferTargetFile(ICollection<ITreeNodePointer<ICssRule>> declarations) => "css/print.css";
      public string OfferDefaultTargetFile(ICollection<ITreeNodePointer<ICssRule>> declarations) => null;
    }

    [Test]
    public void TargetFileTypedIsCheckedAndCommittedIntoTheMove()
    {
      // A fresh folder under the temp path for each run, named with a GUID so that runs don't
      // share files.
      var site = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "move-style-" + Guid.NewGuid().ToString("N")));
      Directory.CreateDirectory(site.Combine("css").FullPath);
      File.WriteAllText(site.Combine("css").Combine("site.css").FullPath, "a { color: red }");
      File.WriteAllText(site.Combine("css").Combine("print.css").FullPath, "");
      // The try is the body of the using, so the finally deletes the folder before the shell
      // lifetime ends.
      using (var shell = new LifetimeDefinition())
      try
      {
        var application = new UIApplication();
        var popups = new PopupContext();
        Shell.Start(new ComponentContainer(shell.Lifetime, "Shell").Register(application).Register(application.ShellLocks).Register(new Hooks())
          .Register(new Tooltips()).Register(popups).Register(new PopupWindowManager()));
        var solution = new SolutionElement(site.Combine("App.sln"), null, null, null, null);
        var action = new ToStyleSheet();
        SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(shell.Lifetime, "Solution").Register(application)
          .Register(application.ShellLocks).Register(popups).Register(new PsiServices(new PsiFiles())).Register(action));
        // Project descriptor rooted at the temp folder, with random GUIDs for the project and its
        // properties.
        var descriptor = ProjectDescriptor.CreateByProjectLocation(Guid.NewGuid(), new UnknownProjectProperties(new[] {Guid.NewGuid()}, null, null), null, site, null);
        // One css folder holding site.css and then print.css; css[0] and css[1] below rely on this
        // order.
        descriptor.Items.Add(new ProjectFolderDescriptor("css", site.Combine("css"), new IProjectItemDescriptor[]
          {new ProjectFileDescriptor(site.Combine("css").Combine("site.css"), null), new ProjectFileDescriptor(site.Combine("css").Combine("print.css"), null)}));
        var project = new ProjectImpl(descriptor, null);
        var css = project.GetSubItems().OfType<IProjectFolder>().Single().GetSubItems().OfType<IProjectFile>().ToList();
        // The single rule pointer is bound to site.css, so a move into site.css fails CanMoveTo.
        var workflow = new MoveStyleDrivenWorkflow(solution, new LazyComponent<IUIApplication>(() => application),
          new[] {new RulePointer(css[0].ToSourceFile())});
        var model = new MoveStyleDataModel(workflow);

        using (var window = new MoveStyleWindow(model))
        {
          // The edit box sits one level down inside a panel, while the create button is a direct
          // child of the window.
          var edit = window.Controls.Cast<Control>().SelectMany(panel => panel.Controls.Cast<Control>()).OfType<CompletionPickerEdit>().Single();
          var create = window.Controls.OfType<Button>().Single();
          Assert.That(edit.Text.Value, Is.EqualTo("css/print.css"), "the file the move offers");

          // For a file that does not exist, both validators are expected to fail, yet the create
          // button stays enabled so the file can be made.
          edit.Text.Value = "css/missing.css";
          var validators = window.Validators.ToList();
          validators.ForEach(validator => validator.Update());
          Assert.That(validators.Select(validator => validator.IsValid), Is.EqualTo(new[] {false, false}));
          Assert.That(create.Enabled, Is.True, "a missing file may be made");

          // site.css exists, so the first validator passes, but CanMoveTo rejects it because the
          // rule already lives there.
          edit.Text.Value = "css/site.css";
          validators.ForEach(validator => validator.Update());
          Assert.That(validators.Select(validator => validator.IsValid), Is.EqualTo(new[] {true, false}), "rules don't move into their own file");

          edit.Text.Value = "css/print.css";
          // Commit is expected to resolve the typed path to the project file and store it along
          // with the registered action.
          model.Commit();
          Assert.That(workflow.TargetFile, Is.SameAs(css[1]));
          Assert.That(workflow.Action, Is.SameAs(action));
          Assert.That(workflow.InsertImportDirective, Is.False);
        }
      }
      finally
      {
        // Deleted recursively, even if an assertion above failed.
        Directory.Delete(site.FullPath, true);
      }
    }
  }
}
