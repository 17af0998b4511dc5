/*
 * Drives the VB extract method page through its WinForms controls and checks what reaches the
 * extract model behind it. SetUp starts a shell and a solution container, then builds the page
 * over a new ExtractMethod through ExtractMethodViewModel. TearDown disposes the page and then
 * ends the lifetime that owns both containers. Tests find controls by walking the page's control
 * tree with All, so they rely on visible texts such as "Compute", "Protected" and "Move &Down".
 * The test ExtractMethod's Name, AccessRights and Parameters are the state the page writes to and
 * the tests read back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Refactorings.ExtractMethod;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Tests
{
  /// <summary>The VB extract method's page, which the view registry makes for the engine's model of the extract.</summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class VbExtractMethodTests
  {
    /// <summary>
    /// Supplies the shell locks, which SetUp also registers in the shell container as a separate
    /// component.
    /// </summary>
    private sealed class UIApplication : IUIApplication
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
    }

    /// <summary>
    /// Has no members of its own and is registered in the shell container under the hook manager
    /// interface.
    /// </summary>
    private sealed class Hooks : JetBrains.Application.Interop.NativeHook.IWindowsHookManager
    {
    }

    /// <summary>The engine's extract of a method (its side, handed to the page).</summary>
    private sealed class ExtractMethod : IExtractMethod
    {
      /// <summary>
      /// This is the starting name, and the first test finds the name box by this exact text.
      /// </summary>
      public string Name { get; set; } = "Compute";
      /// <summary>
      /// PreviewDeclaration prints the enum member's name, so the preview starts with "PRIVATE".
      /// </summary>
      public AccessRights AccessRights { get; set; } = AccessRights.PRIVATE;
      public bool MakeStatic { get; set; }
      public bool CanBeStatic => true;
      public bool CanBeInstance => true;
      public IEnumerable<string> ReturnValueChoices => new[] {"Integer"};
      public string ReturnValue { get; set; } = "Integer";
      /// <summary>
      /// The two parameters are in the order count, then text. The second test moves count down and
      /// expects text to come first.
      /// </summary>
      public ExtractMethodParameters Parameters { get; } = new ExtractMethodParameters(new[]
        {new ExtractMethodParameter("count", "Integer", ParameterKind.VALUE), new ExtractMethodParameter("text", "String", ParameterKind.REFERENCE)});
      public bool IsValid => true;
      /// <summary>
      /// Needs a letter or underscore, then letters, digits or underscores. "Total" passes, while
      /// "1st" and "2nd" fail on their leading digit.
      /// </summary>
      public bool IsValidName(string name) => Regex.IsMatch(name, "^[A-Za-z_][A-Za-z0-9_]*$");
      /// <summary>
      /// Every access right except PROTECTED counts as supported, which is why the Protected radio
      /// button is expected to be disabled.
      /// </summary>
      public bool IsSupportedAccessRights(AccessRights accessRights) => accessRights != AccessRights.PROTECTED;
      /// <summary>
      /// Rebuilt from the current state on each call, for example "PRIVATE Function Compute(count,
      /// text)". Parameters whose Pass is false are left out.
      /// </summary>
      public string PreviewDeclaration() =>
        $"{AccessRights} Function {Name}({string.Join(", ", Parameters.OrderedContent.Where(p => p.Pass).Select(p => p.Name))})";
    }

    private ExtractMethod myExtract;
    private VbExtractMethodControl myPage;
    /// <summary>
    /// Owns both component containers and is ended in TearDown.
    /// </summary>
    private LifetimeDefinition myShell;

    [SetUp]
    public void SetUp()
    {
      myShell = new LifetimeDefinition();
      var application = new UIApplication();
      Shell.Start(new ComponentContainer(myShell.Lifetime, "Shell").Register(application).Register(application.ShellLocks)
        .Register(new Hooks()));
      var solution = new SolutionElement(FileSystemPath.Parse("/src/App.sln"), null, null, null, null);
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(myShell.Lifetime, "Solution")
        .Register(application).Register(new PsiServices(new PsiFiles())));
      myExtract = new ExtractMethod();
      // Because the page works on a view model of myExtract, any edit the page commits can be read
      // back from myExtract.
      myPage = new VbExtractMethodControl(new ExtractMethodViewModel(myExtract, solution, PsiLanguageType.Unknown, null));
    }

    [TearDown]
    public void TearDown()
    {
      // The page is disposed while the containers it was made with are still alive.
      myPage.Dispose();
      myShell.Terminate();
    }

    /// <summary>
    /// Lists every descendant in depth-first pre-order, each child followed by its own descendants.
    /// The parent itself is not included.
    /// </summary>
    private IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(child => new[] {child}.Concat(All(child)));

    /// <summary>
    /// Single throws unless exactly one text box contains "Function".
    /// </summary>
    private TextBox Preview => All(myPage).OfType<TextBox>().Single(box => box.Text.Contains("Function"));

    [Test]
    public void NameAndVisibilityChosenGoToTheExtractAndItsPreview()
    {
      Assert.That(Preview.Text, Is.EqualTo("PRIVATE Function Compute(count, text)"));
      // The keys have mnemonic ampersands removed, so a text such as "&Public" becomes "Public".
      // ToDictionary throws if two texts are the same.
      var radios = All(myPage).OfType<RadioButton>().ToDictionary(radio => radio.Text.Replace("&", ""));
      Assert.That(radios["Protected"].Enabled, Is.False);

      var name = All(myPage).OfType<TextBox>().Single(box => box.Text == "Compute");
      name.Text = "1st";
      // The first validator is taken to be the name's validator, and Update checks it again
      // against "1st".
      var nameValidator = myPage.Validators.First();
      nameValidator.Update();
      Assert.That(nameValidator.IsValid, Is.False);
      Assert.That(myExtract.Name, Is.EqualTo("Compute"), "an invalid name is not taken");
      name.Text = "Total";
      radios["Public"].Checked = true;

      // A null result means there is no further page. The commit writes the name "Total" and the
      // checked Public access into the extract.
      Assert.That(myPage.Commit(null), Is.Null);
      Assert.That(myExtract.Name, Is.EqualTo("Total"));
      Assert.That(myExtract.AccessRights, Is.EqualTo(AccessRights.PUBLIC));
      Assert.That(Preview.Text, Is.EqualTo("PUBLIC Function Total(count, text)"));
    }

    [Test]
    public void ParameterMovedAndRenamedInTheListIsCheckedByThePage()
    {
      // The parameter list is the page's only TreeList, and node 0 holds count.
      var list = All(myPage).OfType<TreeList>().Single();
      var first = list.Nodes[0];
      list.FocusedNode = first;
      // Moving the focused first node down swaps count and text in the extract's own order.
      All(myPage).OfType<Button>().Single(button => button.Text == "Move &Down").PerformClick();
      Assert.That(myExtract.Parameters.OrderedContent.Select(p => p.Name), Is.EqualTo(new[] {"text", "count"}));

      // The node is found by its tag rather than its index, because the move changed the order.
      var count = list.Nodes.Cast<TreeListNode>().Single(node => ((ExtractMethodParameter) node.Tag).Name == "count");
      list.FocusedNode = count;
      list.Selection.Add(count);
      // Column 1 is expected to be the editable name column. ShowEditor must open an editor there.
      list.FocusedColumn = list.Columns[1];
      Assert.That(list.ShowEditor(), Is.True);
      list.ActiveEditor.Text = "2nd";
      list.PostEditor();

      // The last validator is taken to be the one for parameter names.
      var parameterNames = myPage.Validators.Last();
      Assert.That(parameterNames.IsValid, Is.False);
      Assert.That(Preview.Text, Is.EqualTo("PRIVATE Function Compute(text, count)"), "the preview waits for valid names");
    }
  }
}
