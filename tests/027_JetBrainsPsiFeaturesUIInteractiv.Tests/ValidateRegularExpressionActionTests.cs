/*
 * Checks the regular expression context action on a C# string literal. A stub source tree over a
 * small document is attached to a source file. It hands out an injected regex file only for the
 * CLR regex language, and only once Injected is set. A stub provider supplies the selected
 * element. The action is expected to be available only when that element is a literal whose range
 * has an injected regex. Execute on the solution opens an editor form whose Pattern, Sample and
 * Matches controls are then checked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Components;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.CSharp.Analyses.Bulbs;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.RegExp.ClrRegex;
using JetBrains.MelbeTra.Psi.RegExp.ClrRegex.Tree;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.RegExp.Editor;
using JetBrains.PsiFeatures.UIInteractive.Features.RegExp.Editor.ContextAction;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class ValidateRegularExpressionActionTests
  {
    private sealed class SourceTree : ISourceFileTree
    {
      /// <summary>
      /// The document text is var r = new Regex("\\d+"); and offsets 18 to 24 in it cover the
      /// quoted literal "\\d+", the same text Literal.GetText returns.
      /// </summary>
      public readonly Document Document = new Document("var r = new Regex(\"\\\\d+\");", null);
      /// <summary>
      /// Null until the test sets it, so at first no regex is injected in the literal.
      /// </summary>
      public IFile Injected;
      public IPsiSourceFile SourceFile { get; set; }
      public ITreeNode Parent => null;
      public string GetText() => Document.GetText();
      public DocumentRange GetDocumentRange(TreeTextRange range) => DocumentRange.InvalidRange;
      public DocumentRange GetDocumentRange(ITreeNode node) => new DocumentRange(Document, new TextRange(18, 24));
      /// <summary>
      /// Any language other than the CLR regex language gets null, whatever Injected holds.
      /// </summary>
      public IFile GetInjectedFile(PsiLanguageType language, DocumentRange range) => language == ClrRegexLanguage.Instance ? Injected : null;
    }

    private sealed class RegexFile : IClrRegularExpressionFile
    {
      public ITreeNode Parent => null;
      /// <summary>
      /// The regex file's text is \d+, which the editor's Pattern box is expected to show.
      /// </summary>
      public string GetText() => "\\d+";
      public DocumentRange GetDocumentRange(TreeTextRange range) => DocumentRange.InvalidRange;
    }

    private sealed class Literal : ICSharpLiteralExpression
    {
      public Literal(ITreeNode parent) => Parent = parent;
      public ITreeNode Parent { get; }
      public string GetText() => "\"\\\\d+\"";
      public IList<ITreeNode> StringLiterals => new ITreeNode[] {this};
    }

    private sealed class Provider : ICSharpContextActionDataProvider
    {
      public ITreeNode Selected;
      /// <summary>
      /// The as-cast yields null when the selection is not of the requested type. With the tree
      /// itself selected, a literal lookup finds nothing.
      /// </summary>
      public T GetSelectedElement<T>() where T : class, ITreeNode => Selected as T;
    }

    [Test]
    public void OfferedOnALiteralOfARegularExpressionItOpensTheEditorOfItsPattern()
    {
      // Not a using declaration; the lifetime is terminated explicitly at the end of the test.
      var lifetime = new LifetimeDefinition();
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "regex.sln")), null, null, null, null);
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime.Lifetime, "Solution").Register(new RegularExpressionEditorPsi()));
      var tree = new SourceTree();
      tree.SourceFile = new ProjectFileImpl(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "Regex.cs"))).ToSourceFile();
      // Binds the stub tree to the source file, and the tree's SourceFile property points back to
      // that same file.
      PsiSourceFileTreesEx.AttachTree(tree.SourceFile, tree);
      // The literal's parent is the stub tree, the only route from the selection to the document
      // and the injected file.
      var provider = new Provider {Selected = new Literal(tree)};
      var action = new ValidateRegularExpressionAction(provider);

      // Not offered where no regular expression is injected in the literal, nor away from a literal.
      Assert.That(action.IsAvailable(null), Is.False);
      tree.Injected = new RegexFile();
      Assert.That(action.IsAvailable(null), Is.True);
      provider.Selected = tree;
      Assert.That(action.IsAvailable(null), Is.False);

      // A literal is selected again, because the previous check left the tree itself selected.
      provider.Selected = new Literal(tree);
      action.Execute(solution, null);
      // The editor is found by its title among the open forms, and the using block disposes it.
      using (var editor = System.Windows.Forms.Application.OpenForms.OfType<Form>().Single(form => form.Text == "Regular Expression Editor"))
      {
        Assert.That(editor.Controls.Find("Pattern", true).Single().Text, Is.EqualTo("\\d+"));
        editor.Controls.Find("Sample", true).Single().Text = "a1 b22";
        // With the sample "a1 b22", \d+ matches "1" at index 1 and "22" at index 4, so each item
        // reads index, colon, matched text.
        Assert.That(((ListBox) editor.Controls.Find("Matches", true).Single()).Items.Cast<string>(), Is.EqualTo(new[] {"1: 1", "4: 22"}));
      }
      lifetime.Terminate();
    }
  }
}
