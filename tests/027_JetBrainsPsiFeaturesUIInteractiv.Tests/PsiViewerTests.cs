/*
 * Checks how PsiViewer's presenter renders tree nodes and references, and how it detects a changed
 * file. File, Token and Reference supply the text, parent, names and resolve result that the
 * viewer reads. Present renders one value through the presenter and asserts that the presenter
 * handled it. Changing File.Text after the viewer is made turns IsUpToDate false and gives
 * presented nodes a strikeout effect.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.PsiFeatures.UIInteractive.Features.Internal.PsiViewer;
using JetBrains.UI.RichText;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class PsiViewerTests
  {
    /// <summary>
    /// Text is a public field so the test can change the file after the viewer is built;
    /// GetDocumentRange returns InvalidRange for any range.
    /// </summary>
    private sealed class File : IFile
    {
      public string Text = "class C {\t}\n";
      public ITreeNode Parent => null;
      public string GetText() => Text;
      public DocumentRange GetDocumentRange(TreeTextRange range) => DocumentRange.InvalidRange;
      public override string ToString() => "File";
    }

    private sealed class Token : ITreeNode
    {
      private readonly string myText;
      public Token(ITreeNode parent, string text)
      {
        Parent = parent;
        myText = text;
      }
      public ITreeNode Parent { get; }
      public string GetText() => myText;
      public override string ToString() => myText;
    }

    /// <summary>
    /// Result is mutable so one reference can be shown both resolved and unresolved.
    /// </summary>
    private sealed class Reference : IReference
    {
      public ResolveErrorType Result;
      public IEnumerable<string> GetAllNames() => new[] {"C", "Alias"};
      public ResolveErrorType CheckResolveResult() => Result;
      public bool IsValid() => true;
    }

    /// <summary>
    /// Wraps value in a TreeModelNode with no parent and presents it in the Normal state;
    /// PresentObject must return true.
    /// </summary>
    private static IPresentableItem Present(PsiViewer viewer, object value)
    {
      var item = new PresentableItem();
      Assert.That(viewer.Presenter.PresentObject(value, item, new TreeModelNode(null, value), PresentationState.Normal), Is.True);
      return item;
    }

    [Test]
    public void TheViewerShowsWhitespaceEscapedReferencesWithTheirResolveResultAndStrikesOutAStaleTree()
    {
      var file = new File();
      var viewer = new PsiViewer(file);

      // A tab and a newline are shown as the two-character escapes backslash-t and backslash-n.
      Assert.That(Present(viewer, new Token(file, "\t\n")).RichText.Text, Is.EqualTo("\\t\\n"));
      Assert.That(Present(viewer, new Token(file, "class")).RichText.Text, Is.EqualTo("class"));

      var reference = new Reference {Result = ResolveErrorType.OK};
      var presented = Present(viewer, reference).RichText;
      // The text is the resolve result, then the quoted names from GetAllNames, then the reference
      // type's full name.
      Assert.That(presented.Text, Is.EqualTo("OK: 'C', 'Alias' " + typeof(Reference).Namespace + "." + typeof(Reference).Name));
      // The first part is green while the result is OK.
      Assert.That(presented.PartStyles.First().ForegroundColor.ToArgb(), Is.EqualTo(Color.Green.ToArgb()));
      reference.Result = ResolveErrorType.NOT_RESOLVED;
      // The same reference turns red once its result is NOT_RESOLVED.
      Assert.That(Present(viewer, reference).RichText.PartStyles.First().ForegroundColor.ToArgb(), Is.EqualTo(Color.Red.ToArgb()));
      // The file's text has not changed since the viewer was made.
      Assert.That(viewer.IsUpToDate(), Is.True);

      // Once the file changes, the nodes shown are out of date and struck out.
      file.Text = "class D {}";
      Assert.That(viewer.IsUpToDate(), Is.False);
      // The stale node's text is a single part carrying the Strikeout effect.
      Assert.That(Present(viewer, new Token(file, "class")).RichText.PartStyles.Single().Effect, Is.EqualTo(TextStyle.EffectStyle.Strikeout));
    }
  }
}
