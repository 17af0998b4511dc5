using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TextControl.TextControl.Internal;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.TextControl.Transport;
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

    [Test]
    public void TheFactoryShowsTheDocumentInAnEditorAndConnectsItsViewOnceLoaded()
    {
      var lifetime = new LifetimeDefinition();
      var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "034-" + Path.GetRandomFileName()));
      try
      {
        // The shell's container over the part's catalog, with the host's services put in.
        var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder.FullName), typeof(SyntaxEditorTextControl).Assembly, typeof(ITextControlTestZone));
        var locks = new ShellLocks();
        var runningDocuments = new RunningDocuments();
        var transportRoot = new TextControlTransportRoot.OnFrontend();
        var shell = new ComponentContainer(lifetime.Lifetime, catalog)
          .Register(locks).Register(runningDocuments).Register(new DocumentMarkupManager()).Register(new SchemeManager()).Register(transportRoot);
        var factory = shell.GetComponent<StandaloneTextControlViewFactory>();

        var document = new TextDocument("var foo = 1;\r\nvar bar = 2;");
        var documentId = runningDocuments.LockDocument(document, "test");
        var preferences = new TextControlPreferences();
        var automation = TextControlAutomation.New(lifetime.Lifetime, documentId, WindowFrame.CreateDummyFrame(locks), preferences, true);
        var root = (ContentPresenter) factory.Create(lifetime.Lifetime, automation);

        var editor = (SyntaxEditor) root.Content;
        Assert.That(editor.Document.CurrentSnapshot.Text, Is.EqualTo(document.GetText()));
        Assert.That(editor.ActiveView.Margins.OfType<ActiproEditorViewErrorStripeMargin>().Count(), Is.EqualTo(1));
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
  }
}
