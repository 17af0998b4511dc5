using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Application.changes;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TextControl.TextControl.Services.Highlightings;
using JetBrains.Standalone.TextControl.TextControl.Services.HighlightCurrentLine;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.Standalone.TextControl.TextControl.Tests
{
  public class TextControlTests
  {
    private sealed class TextDocument : DocumentBase
    {
      public TextDocument(string text) : base(text)
      {
      }
    }

    // The IDE around the text control: its popups, colour scheme, highlighters' customization, hooks and application.
    private sealed class Host : IMainWindowPopupWindowContext, ITextControlSchemeManager, IHighlighterCustomization, IWindowsHookManager, IUIApplication
    {
      public Host(IShellLocks locks) => ShellLocks = locks;
      public PopupWindowContextSource Source => new PopupWindowContextSource();
      public ITextControlScheme GetScheme() => null;
      public TextControlPreferences GetDefaultPreferences() => new TextControlPreferences();
      public CustomizedHighlighterAttributes GetCustomizedRegisteredHighlighterAttributes(string highlighterId) => null;
      public CustomizedHighlighterAttributes GetCustomizedRegisteredHighlighterAttributes(JetBrains.Util.Maths.OWORD highlighterIdHash) => null;
      public ISimpleSignal CustomizationChanged { get; } = new SimpleSignal("CustomizationChanged");
      public IShellLocks ShellLocks { get; }
    }

    [Test]
    public void TheCaretAndSelectionOfTheTextControlAreTheEditorsAndFollowAnEditOfTheDocument()
    {
      var locks = new ShellLocks();
      var language = new SyntaxLanguage("CSharp");
      new SyntaxLanguageLayerManagerServiceProvider(locks).RegisterServices(language);
      new SyntaxLanguageCurrentLineHighlighterServiceProvider().RegisterServices(language);
      var editorDocument = new EditorDocument {Language = language};
      editorDocument.SetText("var foo = 1;\nvar bar = 2;");
      var editor = new SyntaxEditor {Document = editorDocument};
      var document = new TextDocument("var foo = 1;\r\nvar bar = 2;");
      var markups = new DocumentMarkupManager();
      var model = new SyntaxEditorTextControlDocumentModel(Lifetime.Eternal, locks, document, markups, editor, new SyntaxEditorGutterManager(), new SyntaxEditorTagManager());
      var host = new Host(locks);
      var lifetime = new LifetimeDefinition();
      var actions = new ActionManager();
      var textControl = new SyntaxEditorTextControl(lifetime.Lifetime, locks, actions, editor, editor.ActiveView,
        new CreateSyntaxEditorTextControlParams(lifetime.Lifetime, document, WindowFrame.CreateDummyFrame(locks)), new TextControlPreferences(),
        new ActionBarManager(actions), new ChangeManager(), host, markups, host, host, host, model, new FontsManager(), host);

      // The editor's caret moved (a click, a key) is the text control's: line 2, column 4 is after the document's "\r\n".
      editor.Caret.Position = new TextPosition(1, 4);
      Assert.That(textControl.Caret.Offset(), Is.EqualTo(18));

      // The text control's caret moved (by an action, under the guard and the read lock) is the editor's.
      locks.ExecuteOrQueueReadLock("MoveCaret", () => textControl.Caret.MoveTo(4, CaretVisualPlacement.DontScrollIfVisible));
      Assert.That((editor.Caret.Position.Line, editor.Caret.Position.Character), Is.EqualTo((0, 4)));

      textControl.Selection.SetRange(new JetBrains.Util.TextRange(18, 21));
      Assert.That(textControl.Selection.OneDocRangeWithCaret(), Is.EqualTo(new JetBrains.Util.TextRange(18, 21)));
      Assert.That(textControl.Caret.Offset(), Is.EqualTo(21));

      // Typing in the document reaches the editor's text.
      document.InsertText(18, "new_");
      Assert.That(editorDocument.CurrentSnapshot.Text, Is.EqualTo("var foo = 1;\nvar new_bar = 2;"));

      textControl.Options.ReadOnly.Value = true;
      Assert.That(editorDocument.IsReadOnly, Is.True);

      textControl.CloseTextControl();
      editor.Caret.Position = new TextPosition(0, 0);
      Assert.That(textControl.Caret.Offset(), Is.EqualTo(21));
    }
  }
}
