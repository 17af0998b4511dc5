// Stand-in for the platform's making of a text control's view model for a document, hosted in a view (the editor is the
// IDE's, not rebuilt): its view is a text box of the document's text, read-only as the preferences ask, whose edits go
// to the document under the locks.
using System;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public static class TextControlAutomationBackendHelpers
  {
    public static Backend FromDocument(Func<Lifetime, IDocument, TextControlPreferences, TextControlAutomation> create, Lifetime lifetime, IDocument document,
      TextControlHostedIn hostedIn, TextControlPreferences preferences, WindowFrame frame, TextControlAutomationFlags flags,
      IRunningDocuments runningDocuments, IShellLocks locks) =>
      new Backend(lifetime, create(lifetime, document, preferences), locks);

    public sealed class Backend
    {
      private readonly Lifetime myLifetime;
      private readonly IShellLocks myLocks;

      public Backend(Lifetime lifetime, TextControlAutomation automation, IShellLocks locks)
      {
        myLifetime = lifetime;
        myLocks = locks;
        Automation = automation;
      }

      public TextControlAutomation Automation { get; }

      public UIElement CreateView()
      {
        var document = Automation.Document;
        var box = new TextBox {Text = document.GetText(), IsReadOnly = Automation.Preferences.ReadOnly.Value, AcceptsReturn = true};
        DocumentChangedEventHandler changed = (sender, args) => myLocks.ExecuteOrQueue(myLifetime, "TextControlAutomation.Text", () =>
        {
          if (box.Text != document.GetText())
            box.Text = document.GetText();
        });
        document.DocumentChanged += changed;
        myLifetime.OnTermination(() => document.DocumentChanged -= changed);
        box.TextChanged += (sender, args) =>
        {
          if (!box.IsReadOnly && box.Text != document.GetText())
            document.SetText(box.Text);
        };
        return box;
      }
    }
  }
}
