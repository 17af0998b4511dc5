using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TextControl.TextControl.Services.Highlightings;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;
using NUnit.Framework;
using System.Linq;

namespace JetBrains.Standalone.TextControl.TextControl.Tests
{
  public class DocumentModelTests
  {
    private sealed class TextDocument : DocumentBase
    {
      public TextDocument(string text) : base(text)
      {
      }
    }

    [Test]
    public void AnEditOfTheDocumentReachesTheEditorAndItsHighlightersAreLaidAgain()
    {
      var locks = new ShellLocks();
      var language = new SyntaxLanguage("CSharp");
      new SyntaxLanguageLayerManagerServiceProvider(locks).RegisterServices(language);
      var editorDocument = new EditorDocument {Language = language};
      editorDocument.SetText("var foo = 1;\nvar bar = 2;");
      var editor = new SyntaxEditor {Document = editorDocument};
      var document = new TextDocument("var foo = 1;\r\nvar bar = 2;");
      var markups = new DocumentMarkupManager();
      var tags = new SyntaxEditorTagManager();
      var gutter = new SyntaxEditorGutterManager();
      new SyntaxEditorTextControlDocumentModel(Lifetime.Eternal, locks, document, markups, editor, gutter, tags);

      var foo = markups.GetMarkupModel(document).AddHighlighter("Identifier", new DocumentRange(document, new TextRange(4, 7)));
      document.InsertText(18, "new_");

      Assert.That(editor.Document.CurrentSnapshot.Text, Is.EqualTo("var foo = 1;\nvar new_bar = 2;"));
      var line1 = new ActiproSoftware.Text.TextSnapshotRange(editor.Document.CurrentSnapshot, new ActiproSoftware.Text.TextRange(0, 12));
      var line2 = new ActiproSoftware.Text.TextSnapshotRange(editor.Document.CurrentSnapshot, new ActiproSoftware.Text.TextRange(13, 29));
      Assert.That(tags.GetTags(editor.Document).GetBySnapshotRange(line1).Select(tag => tag.Tag.Highlighter), Is.EqualTo(new[] {foo}));
      Assert.That(tags.GetTags(editor.Document).GetBySnapshotRange(line2), Is.Empty);
      Assert.That(gutter.GetMarkedLines(editor.Document), Is.EqualTo(new[] {0}));
    }
  }
}
