/*
 * Builds a small CSS tree by hand for the rule set h1 { color: red; margin: 0 }, then wraps it in
 * an extract style workflow and data model. It drives the extract style window's controls and
 * checks what reaches the workflow. The shell and a solution component container are started
 * first, and both take the outer lifetime. The test reads the selector text box and the checked
 * tree, then unchecks properties to exercise the validator that needs at least one property. It
 * empties the selector so that its validator fails. Finally it commits and checks that the
 * workflow gets the typed selector and only the statement still checked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Css.Tree;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Refactorings.Css.Refactorings.ExtractStyle;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls;
using JetBrains.UI.TreeView;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Tests
{
  /// <summary>The CSS extract style's page, which the view registry makes for the engine's model of the extract.</summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class ExtractStyleWindowTests
  {
    /// <summary>
    /// Minimal UI application exposing only a ShellLocks instance; that same instance is registered
    /// in the shell container and passed to the data model.
    /// </summary>
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
    }

    /// <summary>
    /// Registered in the shell container as its IWindowsHookManager; it declares no members.
    /// </summary>
    private sealed class Hooks : JetBrains.Application.Interop.NativeHook.IWindowsHookManager
    {
    }

    /// <summary>A node of the CSS engine's tree of a style sheet (the engine's side): the file, a rule set, its block,
    /// statements, properties and names, each with what it holds.</summary>
    private sealed class CssNode : IFile, ICssRuleset, ICssRulesetDeclarationList, ICssPropertyBlock, ICssPropertyStatement, ICssProperty, ICssIdentifier
    {
      /// <summary>
      /// Returned both by GetText and, for identifier nodes, by Name.
      /// </summary>
      private readonly string myText;

      public CssNode(ITreeNode parent, string text)
      {
        Parent = parent;
        myText = text;
      }

      public ITreeNode Parent { get; }
      public string GetText() => myText;
      /// <summary>
      /// Every node reports the default document range, so none of them maps back to a real
      /// document.
      /// </summary>
      public DocumentRange GetDocumentRange(TreeTextRange range) => default;
      public ICssRulesetDeclarationList DeclarationList { get; set; }
      public ICssPropertyBlock PropertyBlock { get; set; }
      public TreeNodeCollection<ICssPropertyStatement> Statements { get; set; }
      public ICssProperty Property { get; set; }
      public ICssIdentifier Identifier { get; set; }
      public ITreeNode Value { get; set; }
      public string Name => myText;
    }

    /// <summary>
    /// Builds a statement whose property has an identifier node for the name and a value node for
    /// the value. For example, Statement(block, "color", "red") gives statement and property text
    /// "color: red" and identifier Name "color".
    /// </summary>
    private static CssNode Statement(CssNode block, string name, string value)
    {
      var statement = new CssNode(block, name + ": " + value);
      var property = new CssNode(statement, name + ": " + value);
      property.Identifier = new CssNode(property, name);
      property.Value = new CssNode(property, value);
      statement.Property = property;
      return statement;
    }

    [Test]
    public void PropertiesCheckedAndTheSelectorGoToTheExtract()
    {
      using (var shell = new LifetimeDefinition())
      {
        var application = new UIApplication();
        Shell.Start(new ComponentContainer(shell.Lifetime, "Shell").Register(application).Register(application.ShellLocks)
          .Register(new Hooks()).Register(new ActionManager()));
        var solution = new SolutionElement(FileSystemPath.Parse("/src/App.sln"), null, null, null, null);
        SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(shell.Lifetime, "Solution")
          .Register(application).Register(new PsiIconManager()).Register(new PsiServices(new PsiFiles())));
        // The rule set's parent is a file node with the same text, so the rule set sits under an
        // IFile.
        var ruleset = new CssNode(new CssNode(null, "h1 { color: red; margin: 0 }"), "h1 { color: red; margin: 0 }");
        // The declaration list text has spaces around h1, and the selector box is later expected
        // to show plain "h1".
        ruleset.DeclarationList = new CssNode(ruleset, " h1 ");
        var block = new CssNode(ruleset, "{ color: red; margin: 0 }");
        // The middle entry is a bare node with no Property set, for the ';' separator; the tree is
        // expected to leave it out, which gives two nodes.
        block.Statements = new TreeNodeCollection<ICssPropertyStatement>(new ICssPropertyStatement[]
          {Statement(block, "color", "red"), new CssNode(block, ";"), Statement(block, "margin", "0")});
        ruleset.PropertyBlock = block;
        // The workflow gets a pointer to the rule set and an empty DocumentRange.
        var workflow = new ExtractStyleDrivenWorkflow(solution, ruleset.CreateTreeElementPointer<ICssRuleset>(), new DocumentRange());
        var model = new ExtractStyleDataModel(workflow, application.ShellLocks);

        using (var window = new ExtractStyleWindow(model))
        {
          // The selector box is a direct child of the window, while the checked tree sits one
          // level down inside a panel, hence the SelectMany over the children's controls.
          var selector = window.Controls.OfType<TextBox>().Single();
          var tree = window.Controls.Cast<Control>().SelectMany(panel => panel.Controls.Cast<Control>()).OfType<TreeModelViewChecked>().Single();
          var nodes = tree.Model.GetDescendants().ToList();
          Assert.That(selector.Text, Is.EqualTo("h1"), "the rule set's selectors are offered");
          Assert.That(nodes.Select(tree.GetNodeState), Is.EqualTo(new[] {CheckState.Checked, CheckState.Checked}), "a statement without a property is left out");

          // The last validator is taken as the one needing a checked property, so the order of
          // Validators matters here.
          var notEmpty = window.Validators.Last();
          // Unchecking color still leaves margin checked, so the validator stays valid. IsValid is
          // read without Update, so the validator is expected to follow check changes by itself.
          tree.SetNodeState(nodes[0], CheckState.Unchecked);
          Assert.That(notEmpty.IsValid, Is.True);
          tree.SetNodeState(nodes[1], CheckState.Unchecked);
          Assert.That(notEmpty.IsValid, Is.False, "at least one property is extracted");
          // Margin is checked again, so margin is the only statement left for the commit.
          tree.SetNodeState(nodes[1], CheckState.Checked);

          selector.Text = "";
          // The first validator checks the selector; unlike the tree validator, it is updated by
          // hand after the text changes.
          var selectorValidator = window.Validators.First();
          selectorValidator.Update();
          Assert.That(selectorValidator.IsValid, Is.False);
          selector.Text = "h1.title";
          // Commit is expected to copy the selector text and the pointers of the checked
          // statements into the workflow.
          model.Commit();

          Assert.That(workflow.Selector, Is.EqualTo("h1.title"));
          // Each pointer is resolved back to its statement and read through
          // Property.Identifier.Name; only margin remains because color was unchecked.
          Assert.That(workflow.PropertyStatements.Select(pointer => pointer.GetTreeNode().Property.Identifier.Name), Is.EqualTo(new[] {"margin"}));
        }
      }
    }
  }
}
