using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Application.changes;
using JetBrains.Application.Components;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TextControl.TextControl.GutterMarks;
using JetBrains.Standalone.TextControl.TextControl.Internal;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.TextControl.DocumentMarkup.GutterMarksTransport;
using JetBrains.TextControl.Transport;
using JetBrains.UI.Icons;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.Standalone.TextControl.TextControl.Tests
{
  public class ViewFactoryTests
  {
    private sealed class TextDocument : DocumentBase
    {
      public TextDocument(string text) : base(text)
      {
      }

      public override string Moniker => "Program.cs";
    }

    private interface ITextControlTestZone
    {
    }

    private sealed class SchemeManager : ITextControlSchemeManager
    {
      public ITextControlScheme GetScheme() => null;
      public TextControlPreferences GetDefaultPreferences() => new TextControlPreferences();
    }

    // The IDE: its locks, UI application, main window's popups and hooks, highlighters' customization.
    private sealed class Host : ShellLocks, IUIApplication, IMainWindowPopupWindowContext, IWindowsHookManager, IHighlighterCustomization
    {
      public IShellLocks ShellLocks => this;
      public PopupWindowContextSource Source => new PopupWindowContextSource();
      public CustomizedHighlighterAttributes GetCustomizedRegisteredHighlighterAttributes(string highlighterId) => null;
      public CustomizedHighlighterAttributes GetCustomizedRegisteredHighlighterAttributes(JetBrains.Util.Maths.OWORD highlighterIdHash) => null;
      public JetBrains.DataFlow.ISimpleSignal CustomizationChanged { get; } = new JetBrains.DataFlow.SimpleSignal("CustomizationChanged");
    }

    /// <summary>The shell's container over the part's catalog, with the host's services put in; the factory made by it.</summary>
    private static StandaloneTextControlViewFactory Shell(Lifetime lifetime, DirectoryInfo folder, Host host, RunningDocuments runningDocuments,
      TextControlTransportRoot.OnFrontend transportRoot, DocumentMarkupManager markups = null)
    {
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder.FullName), typeof(SyntaxEditorTextControl).Assembly, typeof(ITextControlTestZone));
      var shell = new ComponentContainer(lifetime, catalog)
        .Register(host).Register(runningDocuments).Register(markups ?? new DocumentMarkupManager()).Register(new SchemeManager()).Register(transportRoot).Register(new ChangeManager());
      var actions = new ActionManager();
      shell.Register(actions).Register(new ActionBarManager(actions)).Register(new FontsManager());
      return shell.GetComponent<StandaloneTextControlViewFactory>();
    }

    [Test]
    public void TheFactoryShowsTheDocumentInAnEditorAndConnectsItsViewOnceLoaded()
    {
      var lifetime = new LifetimeDefinition();
      var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "034-" + Path.GetRandomFileName()));
      try
      {
        var locks = new Host();
        var runningDocuments = new RunningDocuments();
        var transportRoot = new TextControlTransportRoot.OnFrontend();
        var factory = Shell(lifetime.Lifetime, folder, locks, runningDocuments, transportRoot);

        var document = new TextDocument("var foo = 1;\r\nvar bar = 2;");
        var documentId = runningDocuments.LockDocument(document, "test");
        var preferences = new TextControlPreferences();
        var automation = TextControlAutomation.New(lifetime.Lifetime, documentId, WindowFrame.CreateDummyFrame(locks), preferences, true);
        var root = (ContentPresenter) factory.Create(lifetime.Lifetime, automation);

        var editor = (SyntaxEditor) root.Content;
        Assert.That(editor.Document.CurrentSnapshot.Text, Is.EqualTo(document.GetText()));
        Assert.That(editor.ActiveView.Margins.Select(margin => margin.GetType()), Is.EqualTo(new[] {typeof(SyntaxEditorActionMargin), typeof(ActiproEditorViewErrorStripeMargin)}));
        document.InsertText(18, "new_");
        Assert.That(editor.Document.CurrentSnapshot.Text, Is.EqualTo("var foo = 1;\r\nvar new_bar = 2;"));
        Assert.That(automation.ConnectedTextControls, Is.Empty);

        // Once shown, the view is connected: a text control of the document, with its transport and options.
        root.RaiseEvent(new RoutedEventArgs(FrameworkElement.LoadedEvent));
        var textControlId = automation.ConnectedTextControls.Single();
        Assert.That((textControlId.Id, textControlId.DocumentId), Is.EqualTo((-1, documentId)));
        Assert.That(transportRoot.Root.TransportTextControls.Keys, Is.EqualTo(new[] {textControlId}));
        preferences.ReadOnly.Value = true;
        Assert.That(editor.Document.IsReadOnly, Is.True);

        lifetime.Terminate();
        Assert.That(transportRoot.Root.TransportTextControls, Is.Empty);
      }
      finally
      {
        folder.Delete(true);
      }
    }
  
    [Test]
    public void TheTextControlOverTheEditorsViewHasItsCaretSelectionOptionsAndErrorStripe()
    {
      var lifetime = new LifetimeDefinition();
      var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "034-" + Path.GetRandomFileName()));
      try
      {
        var host = new Host();
        var runningDocuments = new RunningDocuments();
        var factory = Shell(lifetime.Lifetime, folder, host, runningDocuments, new TextControlTransportRoot.OnFrontend());
        var document = new TextDocument("var foo = 1;\r\nvar bar = 2;");
        var automation = TextControlAutomation.New(lifetime.Lifetime, runningDocuments.LockDocument(document, "test"), WindowFrame.CreateDummyFrame(host), new TextControlPreferences(), true);
        var editor = (SyntaxEditor) ((ContentPresenter) factory.Create(lifetime.Lifetime, automation)).Content;

        // The factory's editor's view has its text control, which put its error stripe in the view's margin.
        var textControl = (SyntaxEditorTextControl) editor.ActiveView.Properties[typeof(SyntaxEditorTextControl)];
        Assert.That(editor.ActiveView.Margins.OfType<ActiproEditorViewErrorStripeMargin>().Single().VisualElement, Is.Not.Null);

        // The editor's caret moved (a click, a key) is the text control's: line 2, column 4 is after the document's "\r\n".
        editor.Caret.Position = new ActiproSoftware.Text.TextPosition(1, 4);
        Assert.That(textControl.Caret.Offset(), Is.EqualTo(18));

        // The text control's caret moved (by an action, under the guard and the read lock) is the editor's.
        host.ExecuteOrQueueReadLock("MoveCaret", () => textControl.Caret.MoveTo(4, CaretVisualPlacement.DontScrollIfVisible));
        Assert.That((editor.Caret.Position.Line, editor.Caret.Position.Character), Is.EqualTo((0, 4)));

        textControl.Selection.SetRange(new TextRange(18, 21));
        Assert.That(textControl.Selection.OneDocRangeWithCaret(), Is.EqualTo(new TextRange(18, 21)));
        Assert.That(textControl.Caret.Offset(), Is.EqualTo(21));

        textControl.Options.ReadOnly.Value = true;
        Assert.That(editor.Document.IsReadOnly, Is.True);

        // The text control ends with its view.
        lifetime.Terminate();
        editor.Caret.Position = new ActiproSoftware.Text.TextPosition(0, 0);
        Assert.That(textControl.Caret.Offset(), Is.EqualTo(21));
      }
      finally
      {
        lifetime.Terminate();
        folder.Delete(true);
      }
    }

    [Test]
    public void TheGutterAsksForTheMarksOfTheLinesInViewAndAnchorsAMarkToItsLine()
    {
      var lifetime = new LifetimeDefinition();
      var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "034-" + Path.GetRandomFileName()));
      try
      {
        var host = new Host();
        var runningDocuments = new RunningDocuments();
        var transportRoot = new TextControlTransportRoot.OnFrontend();
        var factory = Shell(lifetime.Lifetime, folder, host, runningDocuments, transportRoot);
        var document = new TextDocument("var foo = 1;\r\nvar bar = 2;");
        var documentId = runningDocuments.LockDocument(document, "test");
        var automation = TextControlAutomation.New(lifetime.Lifetime, documentId, WindowFrame.CreateDummyFrame(host), new TextControlPreferences(), true);
        var root = (ContentPresenter) factory.Create(lifetime.Lifetime, automation);
        root.RaiseEvent(new RoutedEventArgs(FrameworkElement.LoadedEvent));
        var editor = (SyntaxEditor) root.Content;
        var margin = editor.ActiveView.Margins.OfType<SyntaxEditorActionMargin>().Single();
        Assert.That(margin.MarksView, Is.Null);

        // The backend's gutter marks come over the text control's transport: the view asks for those of its lines.
        var gutterMarks = new GutterMarksTransport();
        transportRoot.Root.TransportTextControls.Values.Single().PropertyBag.GetOrCreateProperty(GutterMarksTransport.PropertyBagId, null).Value = gutterMarks;
        var session = gutterMarks.BwdGutterMarksInLinesSessions.Single();
        var requests = session.BwdLinesRequest.Value;
        Assert.That(requests.Select(request => request.Ranges[0].StartOffset), Is.EqualTo(new[] {0, 14}));
        Assert.That(margin.MarksView, Is.Not.Null);

        // A mark of the second line: its popup is anchored beside that line.
        session.FwdGlyphsInLinesResponse.Value = new[] {new LineGlyphInfo(requests[1], "RunMark", new IconId("Run"))};
        var anchor = gutterMarks.FwdTmpTryGetGutterMarkAnchoringRect.Sync(lifetime.Lifetime, (18, "RunMark", false));
        Assert.That((anchor.Rect.Top, anchor.Rect.Height), Is.EqualTo((16d, 16d)));

        // An edit lays the lines out again, and they are asked for anew.
        document.InsertText(0, "// one\r\n");
        Assert.That(session.BwdLinesRequest.Value.Select(request => request.Ranges[0].StartOffset), Is.EqualTo(new[] {0, 8, 22}));

        lifetime.Terminate();
        Assert.That(gutterMarks.BwdGutterMarksInLinesSessions, Is.Empty);
        Assert.That(margin.MarksView, Is.Null);
      }
      finally
      {
        folder.Delete(true);
      }
    }

    [Test]
    public void AUserMadeTextControlIsShownByTheViewThatTookItLastAndAViewOfARevokedOneFails()
    {
      var lifetime = new LifetimeDefinition();
      var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "034-" + Path.GetRandomFileName()));
      try
      {
        var host = new Host();
        var runningDocuments = new RunningDocuments();
        var transportRoot = new TextControlTransportRoot.OnFrontend();
        var factory = Shell(lifetime.Lifetime, folder, host, runningDocuments, transportRoot);
        var document = new TextDocument("var foo = 1;");
        var documentId = runningDocuments.LockDocument(document, "test");
        var userMade = new RunningTextControlId(7, documentId);
        transportRoot.Root.TransportTextControls.Add(userMade, new TransportTextControl());

        ContentPresenter Show(out System.Threading.Tasks.Task<UIElement> shown)
        {
          var automation = TextControlAutomation.New(lifetime.Lifetime, documentId, WindowFrame.CreateDummyFrame(host), new TextControlPreferences(), true, userMade);
          var root = new ContentPresenter();
          shown = factory.CreateAsync(lifetime.Lifetime, automation, root);
          root.RaiseEvent(new RoutedEventArgs(FrameworkElement.LoadedEvent));
          Assert.That(automation.ConnectedTextControls, Is.EqualTo(new[] {userMade}));
          return root;
        }

        var first = Show(out var firstShown);
        Assert.That(firstShown.Result, Is.SameAs(first.Content));
        var second = Show(out var secondShown);
        Assert.That(secondShown.Result, Is.SameAs(second.Content));
        Assert.That(first.Content, Is.InstanceOf<TextBlock>());
        Assert.That(transportRoot.Root.TransportTextControls.Keys, Is.EqualTo(new[] {userMade}));

        transportRoot.Root.TransportTextControls.Remove(userMade);
        System.Threading.Tasks.Task<UIElement> revokedShown = null;
        Assert.Throws<System.InvalidOperationException>(() => Show(out revokedShown));
        Assert.That(revokedShown.IsFaulted, Is.True);
        // Made again, so that the views before take it back as the last one goes.
        transportRoot.Root.TransportTextControls.Add(userMade, new TransportTextControl());
      }
      finally
      {
        lifetime.Terminate();
        folder.Delete(true);
      }
    }

    // Where the mouse rests: over a character of the view, or over something else.
    private sealed class Hit : IHitTestResult
    {
      public Hit(IEditorView view, HitTestResultType type, int offset)
      {
        View = view;
        Type = type;
        Offset = offset;
      }

      public HitTestResultType Type { get; }
      public IEditorView View { get; }
      public int Offset { get; }
      public ActiproSoftware.Text.TextPosition Position => View.OffsetToPosition(Offset);
    }

    /// <summary>The factory's editor over a document of two lines, with the text control's preferences.</summary>
    private static SyntaxEditor OpenEditor(Lifetime lifetime, DirectoryInfo folder, TextControlPreferences preferences,
      DocumentMarkupManager markups = null, TextDocument document = null)
    {
      var host = new Host();
      var runningDocuments = new RunningDocuments();
      var factory = Shell(lifetime, folder, host, runningDocuments, new TextControlTransportRoot.OnFrontend(), markups);
      var automation = TextControlAutomation.New(lifetime, runningDocuments.LockDocument(document ?? new TextDocument("var foo = 1;\r\nvar bar = 2;"), "test"), WindowFrame.CreateDummyFrame(host), preferences, true);
      return (SyntaxEditor) ((ContentPresenter) factory.Create(lifetime, automation)).Content;
    }

    [Test]
    public void TheEditorsLanguageHighlightsTheCaretsLineWhileThePreferencesSaySo()
    {
      var lifetime = new LifetimeDefinition();
      var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "034-" + Path.GetRandomFileName()));
      try
      {
        var preferences = new TextControlPreferences();
        var editor = OpenEditor(lifetime.Lifetime, folder, preferences);
        var currentLine = ((ActiproSoftware.Text.ISyntaxLanguage) editor.Document.Language)
          .GetService<JetBrains.Standalone.TextControl.TextControl.Services.HighlightCurrentLine.ICurrentLineHighlighter>();
        Assert.That(currentLine.HighlightCurrentLine, Is.True);
        preferences.HighlightCurrentLine.Value = false;
        Assert.That(currentLine.HighlightCurrentLine, Is.False);
      }
      finally
      {
        lifetime.Terminate();
        folder.Delete(true);
      }
    }

    [Test]
    public void TheQuickInfoUnderTheMouseIsTheTooltipOfTheHighlighterThere()
    {
      var lifetime = new LifetimeDefinition();
      var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "034-" + Path.GetRandomFileName()));
      try
      {
        // The document's highlighters: "foo" on the first line without a tooltip, "bar" on the second with one.
        var document = new TextDocument("var foo = 1;\r\nvar bar = 2;");
        var markups = new DocumentMarkupManager();
        markups.GetMarkupModel(document).AddHighlighter("Identifier", new DocumentRange(document, new TextRange(4, 7)));
        markups.GetMarkupModel(document).AddHighlighterRegistered(null, new TextRange(18, 21), AreaType.EXACT_RANGE, HighlighterLayer.SYNTAX, "Identifier", tooltip: "bar: int");
        var editor = OpenEditor(lifetime.Lifetime, folder, new TextControlPreferences(), markups, document);
        // The editor's language asks its quick info provider where the mouse rests.
        var quickInfo = ((ActiproSoftware.Text.ISyntaxLanguage) editor.Document.Language)
          .GetService<ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.QuickInfoProviderBase>();
        var view = editor.ActiveView;
        var opened = ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.QuickInfoSession.Opened;
        var before = opened.Count;
        Assert.That(quickInfo.RequestSession(new Hit(view, HitTestResultType.ViewTextAreaOverCharacter, 19)), Is.True);
        Assert.That(opened.Skip(before).Select(session => (session.Content, session.Range, session.View)), Is.EqualTo(new[] {((object) "bar: int", new ActiproSoftware.Text.TextRange(18, 21), view)}));
        Assert.That(quickInfo.RequestSession(new Hit(view, HitTestResultType.ViewTextAreaOverCharacter, 5)), Is.False);
        Assert.That(quickInfo.RequestSession(new Hit(view, HitTestResultType.ViewTextAreaOverCharacter, 21)), Is.False);
        Assert.That(quickInfo.RequestSession(new Hit(view, HitTestResultType.Other, 19)), Is.False);
        Assert.That(opened.Count, Is.EqualTo(before + 1));
      }
      finally
      {
        lifetime.Terminate();
        folder.Delete(true);
      }
    }
  }
}
